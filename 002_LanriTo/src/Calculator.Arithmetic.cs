using System;

using System.Reflection;

public partial class Calculator {

    #region Numerical Operations

    /// <summary>
    /// Multiplies two evaluated values once CompareTypeCodes has picked a common type code. Any
    /// code without a case below ends in InvalidOperationException.
    /// </summary>
    private IOperand Multiply(IOperand left, IOperand right, bool checkOverflow, bool unsigned) {

        switch (CompareTypeCodes (left, right)) {

            case TypeCode.Int32: {

                int result;

                if (unsigned) {
                    uint a = left.ToUInt32();
                    uint b = right.ToUInt32();
                    // The overflow check applies to the unsigned product. For example, 65536 *
                    // 65536 throws OverflowException when checked and wraps to 0 otherwise.
                    result = (int)(checkOverflow ? checked(a * b) : a * b);
                } else {
                    int a = left.ToInt32();
                    int b = right.ToInt32();
                    result = checkOverflow ? checked(a * b) : a * b;
                }

                return new Int32Value(result);
            }

            case TypeCode.Int64: {

                long result;

                if (unsigned) {
                    ulong a = left.ToUInt64();
                    ulong b = right.ToUInt64();
                    result = (long)(checkOverflow ? checked(a * b) : a * b);
                } else {
                    long a = left.ToInt64();
                    long b = right.ToInt64();
                    result = checkOverflow ? checked(a * b) : a * b;
                }

                return new Int64Value(result);
            }

            case TypeCode.Single: {

                float a = (unsigned ? left.AsUnsigned() : left).ToSingle();
                float b = (unsigned ? right.AsUnsigned() : right).ToSingle();

                return new SingleValue(a * b);
            }

            case TypeCode.Double: {

                double a = (unsigned ? left.AsUnsigned() : left).ToDouble();
                double b = (unsigned ? right.AsUnsigned() : right).ToDouble();

                return new DoubleValue(a * b);
            }

        }

        throw new InvalidOperationException();

    }

    /// <summary>
    /// Works like Multiply, except that a UInt32 or UInt64 type code marks a pointer offset. Those
    /// cases return a new pointer with the same element type.
    /// </summary>
    private unsafe IOperand Subtract(IOperand left, IOperand right, bool checkOverflow, bool unsigned) {

        TypeCode resultType = CompareTypeCodes (left, right);

        switch (resultType) {

            case TypeCode.Int32: {

                int result;

                if (unsigned) {
                    uint a = left.ToUInt32();
                    uint b = right.ToUInt32();
                    // Subtracting 1 from 0 here throws when checked; unchecked, it wraps to
                    // 4294967295 before the result is stored as an int.
                    result = (int)(checkOverflow ? checked(a - b) : a - b);
                } else {
                    int a = left.ToInt32();
                    int b = right.ToInt32();
                    result = checkOverflow ? checked(a - b) : a - b;
                }

                return new Int32Value(result);
            }

            case TypeCode.UInt32: {

                int offset;

                if (unsigned) {
                    uint a = left.ToUInt32();
                    uint b = right.ToUInt32();
                    offset = (int)(checkOverflow ? checked(a - b) : a - b);
                } else {
                    int a = left.ToInt32();
                    int b = right.ToInt32();
                    offset = checkOverflow ? checked(a - b) : a - b;
                }

                // The operand whose type code matches the result is taken as the pointer. When
                // left does not match, right is cast, so a non-pointer there throws
                // InvalidCastException.
                PointerValue pointer = left.GetTypeCode() == resultType ? (PointerValue)left : (PointerValue)right;
                void* address = new IntPtr(offset).ToPointer();
                object boxed = Pointer.Box(address, pointer.GetSystemType());

                return new PointerValue(boxed, pointer.GetSystemType());
            }

            case TypeCode.Int64: {

                long result;

                if (unsigned) {
                    ulong a = left.ToUInt64();
                    ulong b = right.ToUInt64();
                    result = (long)(checkOverflow ? checked(a - b) : a - b);
                } else {
                    long a = left.ToInt64();
                    long b = right.ToInt64();
                    result = checkOverflow ? checked(a - b) : a - b;
                }

                return new Int64Value(result);
            }

            case TypeCode.UInt64: {

                long offset;

                if (unsigned) {
                    ulong a = left.ToUInt64();
                    ulong b = right.ToUInt64();
                    offset = (long)(checkOverflow ? checked(a - b) : a - b);
                } else {
                    long a = left.ToInt64();
                    long b = right.ToInt64();
                    offset = checkOverflow ? checked(a - b) : a - b;
                }

                PointerValue pointer = left.GetTypeCode() == resultType ? (PointerValue)left : (PointerValue)right;
                // Building an IntPtr from a long throws OverflowException in a 32-bit process when
                // the offset lies outside the int range.
                void* address = new IntPtr(offset).ToPointer();
                object boxed = Pointer.Box(address, pointer.GetSystemType());

                return new PointerValue(boxed, pointer.GetSystemType());
            }

            case TypeCode.Single: {

                float a = (unsigned ? left.AsUnsigned() : left).ToSingle();
                float b = (unsigned ? right.AsUnsigned() : right).ToSingle();

                return new SingleValue(a - b);
            }

            case TypeCode.Double: {

                double a = (unsigned ? left.AsUnsigned() : left).ToDouble();
                double b = (unsigned ? right.AsUnsigned() : right).ToDouble();

                return new DoubleValue(a - b);
            }

        }

        throw new InvalidOperationException();

    }

    /// <summary>
    /// The integer cases throw DivideByZeroException on a zero divisor, while the floating-point
    /// cases yield infinity or NaN instead.
    /// </summary>
    private IOperand Divide(IOperand left, IOperand right, bool unsigned) {

        switch (CompareTypeCodes (left, right)) {

            case TypeCode.Int32:

                if (unsigned) {
                    // Reading the bits as unsigned changes the quotient: the bits of -1 divided by
                    // 2 give 2147483647 here, but 0 on the signed path.
                    return new Int32Value((int)(left.ToUInt32() / right.ToUInt32()));
                } else {
                    // int.MinValue / -1 has no int result and throws ArithmeticException.
                    return new Int32Value(left.ToInt32() / right.ToInt32());
                }

            case TypeCode.Int64:

                if (unsigned) {
                    return new Int64Value((long)(left.ToUInt64() / right.ToUInt64()));
                } else {
                    return new Int64Value(left.ToInt64() / right.ToInt64());
                }

            case TypeCode.Single: {

                float a = (unsigned ? left.AsUnsigned() : left).ToSingle();
                float b = (unsigned ? right.AsUnsigned() : right).ToSingle();

                return new SingleValue(a / b);
            }

            case TypeCode.Double: {

                double a = (unsigned ? left.AsUnsigned() : left).ToDouble();
                double b = (unsigned ? right.AsUnsigned() : right).ToDouble();

                return new DoubleValue(a / b);
            }

        }

        throw new InvalidOperationException();

    }

    private IOperand Remainder(IOperand left, IOperand right, bool unsigned) {

        // Only the type code of left selects the width, and only integer widths are handled, so
        // floating-point operands reach the throw.
        switch (left.GetTypeCode()) {

            case TypeCode.Int32:

                if (unsigned) {
                    return new Int32Value((int)(left.ToUInt32() % right.ToUInt32()));
                } else {
                    return new Int32Value(left.ToInt32() % right.ToInt32());
                }

            case TypeCode.Int64:

                if (unsigned) {
                    return new Int64Value((long)(left.ToUInt64() % right.ToUInt64()));
                } else {
                    return new Int64Value(left.ToInt64() % right.ToInt64());
                }

        }

        throw new InvalidOperationException();

    }

    #endregion
}
