using System;

public partial class Calculator
{
    /// <summary>
    /// The result type follows the left operand alone, and the right operand only supplies the
    /// count.
    /// </summary>
    private IOperand ShiftLeft(IOperand leftValue, IOperand rightValue)
    {
        switch (leftValue.GetTypeCode())
        {
            case TypeCode.Int32:
                // Only the low five bits of the count are kept, so a count of 33 shifts by 1 and 1
                // << 33 gives 2.
                return new Int32Value(leftValue.ToInt32() << (rightValue.ToInt32() & 0x1F));
            case TypeCode.Int64:
                // Six bits are kept for 64-bit values, and the count is still read as Int32.
                return new Int64Value(leftValue.ToInt64() << (rightValue.ToInt32() & 0x3F));
            default:
                throw new InvalidOperationException();
        }
    }


    private IOperand ExclusiveOr(IOperand leftValue, IOperand rightValue)
    {
        switch (CompareTypeCodes(leftValue, rightValue))
        {
            case TypeCode.Int32:
                return new Int32Value(leftValue.ToInt32() ^ rightValue.ToInt32());
            case TypeCode.Int64:
                return new Int64Value(leftValue.ToInt64() ^ rightValue.ToInt64());
            case TypeCode.Single:
                // The operands are never read for Single or Double. The result depends only on
                // process bitness: NaN in a 32-bit process and 0 in a 64-bit one.
                return new SingleValue(IntPtr.Size == 4 ? float.NaN : 0f);
            case TypeCode.Double:
                return new DoubleValue(IntPtr.Size == 4 ? double.NaN : 0d);
            default:
                throw new InvalidOperationException();
        }
    }


    private IOperand BitwiseOr(IOperand leftValue, IOperand rightValue)
    {
        switch (CompareTypeCodes(leftValue, rightValue))
        {
            case TypeCode.Int32:
                return new Int32Value(leftValue.ToInt32() | rightValue.ToInt32());
            case TypeCode.Int64:
                return new Int64Value(leftValue.ToInt64() | rightValue.ToInt64());
            case TypeCode.Single:
                return new SingleValue(IntPtr.Size == 4 ? float.NaN : 0f);
            case TypeCode.Double:
                return new DoubleValue(IntPtr.Size == 4 ? double.NaN : 0d);
            default:
                throw new InvalidOperationException();
        }
    }


    /// <summary>
    /// With isUnsigned, integers compare as bit patterns, so -1 ranks above 1. defaultResult is
    /// returned when neither operand has a type code handled below.
    /// </summary>
    private Int32 Compare(IOperand leftValue, IOperand rightValue, Boolean isUnsigned, Int32 defaultResult)
    {
        var result = defaultResult;
        var leftType = leftValue.GetTypeCode();
        var rightType = rightValue.GetTypeCode();
        if (leftType == TypeCode.Object || rightType == TypeCode.Object)
        {
            object obj1 = leftValue.GetValue();
            object obj2 = rightValue.GetValue();
            // Object operands compare by reference only: the same reference gives 0, otherwise a
            // non-null right side gives -1 and a null right side gives 1, so no value ordering is
            // implied.
            return obj1 == obj2 ? 0 : obj2 != null ? -1 : 1;
        }
        // The wider type wins, in the order Double, Single, Int64, Int32, and both operands are
        // converted to it before comparing.
        if (leftType == TypeCode.Double || rightType == TypeCode.Double)
            result = leftValue.ToDouble().CompareTo(rightValue.ToDouble());
        else if (leftType == TypeCode.Single || rightType == TypeCode.Single)
            result = leftValue.ToSingle().CompareTo(rightValue.ToSingle());
        else if (leftType == TypeCode.Int64 || rightType == TypeCode.Int64)
            result = isUnsigned ? leftValue.ToUInt64().CompareTo(rightValue.ToUInt64()) : leftValue.ToInt64().CompareTo(rightValue.ToInt64());
        else if (leftType == TypeCode.Int32 || rightType == TypeCode.Int32)
            result = isUnsigned ? leftValue.ToUInt32().CompareTo(rightValue.ToUInt32()) : leftValue.ToInt32().CompareTo(rightValue.ToInt32());

        // CompareTo may return any magnitude, so it is clamped here. Double and Single CompareTo
        // rank NaN below every number and equal to NaN.
        if (result < 0)
            result = -1;
        else if (result > 0)
            result = 1;
        return result;
    }


    private IOperand Negate(IOperand value)
    {
        switch (value.GetTypeCode())
        {
            case TypeCode.Int32:
                return new Int32Value(-value.ToInt32());
            case TypeCode.Int64:
                return new Int64Value(-value.ToInt64());
            case TypeCode.Single:
                return new SingleValue(-value.ToSingle());
            case TypeCode.Double:
                return new DoubleValue(-value.ToDouble());
            default:
                throw new InvalidOperationException();
        }
    }


    private IOperand ShiftRight(IOperand leftValue, IOperand rightValue, Boolean isUnsigned)
    {
        switch (leftValue.GetTypeCode())
        {
            case TypeCode.Int32:
                // An unsigned shift fills with zeros, so -8 >> 1 gives 0x7FFFFFFC here but -4 on
                // the signed path.
                if (isUnsigned)
                    return new Int32Value((Int32)(leftValue.ToUInt32() >> (rightValue.ToInt32() & 0x1F)));
                return new Int32Value(leftValue.ToInt32() >> (rightValue.ToInt32() & 0x1F));
            case TypeCode.Int64:
                if (isUnsigned)
                    return new Int64Value((Int64)(leftValue.ToUInt64() >> (rightValue.ToInt32() & 0x3F)));
                return new Int64Value(leftValue.ToInt64() >> (rightValue.ToInt32() & 0x3F));
            default:
                throw new InvalidOperationException();
        }
    }


    private IOperand BitwiseAnd(IOperand leftValue, IOperand rightValue)
    {
        switch (CompareTypeCodes(leftValue, rightValue))
        {
            case TypeCode.Int32:
                return new Int32Value(leftValue.ToInt32() & rightValue.ToInt32());
            case TypeCode.Int64:
                return new Int64Value(leftValue.ToInt64() & rightValue.ToInt64());
            case TypeCode.Single:
                return new SingleValue(IntPtr.Size == 4 ? float.NaN : 0f);
            case TypeCode.Double:
                return new DoubleValue(IntPtr.Size == 4 ? double.NaN : 0d);
            default:
                throw new InvalidOperationException();
        }
    }


    private IOperand OnesComplement(IOperand value)
    {
        switch (value.GetTypeCode())
        {
            case TypeCode.Int32:
                return new Int32Value(~value.ToInt32());
            case TypeCode.Int64:
                return new Int64Value(~value.ToInt64());
            default:
                throw new InvalidOperationException();
        }
    }
}
