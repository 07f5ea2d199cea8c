/*
 * Holds the Calculator's private operand types for booleans, chars and small or unsigned integers,
 * and for references such as objects, pointers, boxed structs, arrays, fields, array elements and
 * methods. Most types keep one raw value, report a CLR type, copy themselves through Clone, and
 * read or write the value as an object through GetValue and SetValue. In AsValue, narrow integers
 * widen to an Int32Value and UInt64Value widens to an Int64Value, so later arithmetic sees a
 * promoted value. Pointer-like types hand their numeric conversions to an Int32Value or Int64Value
 * picked by the process pointer width. Reference holders report IsReference and send reads and
 * writes on to an inner operand, a pair, a field or an array slot.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

public partial class Calculator
{
  #region internal helper classes

  private sealed partial class BoolValue : IOperand
  {
    /// <summary>
    /// Promotes the boolean to an Int32Value through ToInt32, so true becomes 1 and false becomes
    /// 0.
    /// </summary>
    public override ValueBase AsValue()
    {
      return new Int32Value(ToInt32());
    }
    public override int ToInt32()
    {
      if (!booleanValue)
        return 0;
      return 1;
    }
  }

  private sealed partial class CharValue : IOperand
  {
    char charValue;
    public override Type GetSystemType()
    {
      return typeof(char);
    }
    public override IOperand Clone()
    {
      return new CharValue(charValue);
    }
    public override object GetValue()
    {
      return charValue;
    }
    public override void SetValue(object obj)
    {
      // Convert.ToChar throws OverflowException for numbers outside 0..65535, such as -1.
      charValue = Convert.ToChar(obj);
    }
    /// <summary>
    /// Like the other narrow integers here, a char is promoted to a 32-bit Int32Value for
    /// arithmetic, so 'A' becomes 65.
    /// </summary>
    public override ValueBase AsValue()
    {
      return new Int32Value(ToInt32());
    }

    // conversions
    public override sbyte ToSByte()
    {
      // In an unchecked context these casts keep only the low bits, so char 300 becomes byte 44
      // and char 200 becomes sbyte -56.
      return (sbyte)charValue;
    }

    public override byte ToByte()
    {
      return (byte)charValue;
    }

    public override short ToInt16()
    {
      return (short)charValue;
    }

    /// <summary>
    /// These are widening conversions, so every char value fits without loss.
    /// </summary>
    public override ushort ToUInt16()
    {
      return charValue;
    }

    public override int ToInt32()
    {
      return charValue;
    }

    public override uint ToUInt32()
    {
      return charValue;
    }
  }

  private sealed partial class ByteValue : IOperand
  {
    byte byteValue;
    public override Type GetSystemType()
    {
      return typeof(byte);
    }
    public override IOperand Clone()
    {
      return new ByteValue(byteValue);
    }
    public override object GetValue()
    {
      return byteValue;
    }
    public override void SetValue(object obj)
    {
      // Convert.ToByte throws OverflowException for values outside 0..255, so 256 or -1 is
      // rejected instead of wrapped.
      byteValue = Convert.ToByte(obj);
    }
    public override ValueBase AsValue()
    {
      return new Int32Value(ToInt32());
    }

    // conversions
    public override sbyte ToSByte()
    {
      // Reinterprets the high bit as a sign, so byte 200 becomes sbyte -56.
      return (sbyte)byteValue;
    }

    public override byte ToByte()
    {
      return byteValue;
    }

    /// <summary>
    /// Widening conversions; a byte fits in each of these types unchanged.
    /// </summary>
    public override short ToInt16()
    {
      return byteValue;
    }

    public override ushort ToUInt16()
    {
      return byteValue;
    }

    public override int ToInt32()
    {
      return byteValue;
    }

    public override uint ToUInt32()
    {
      return byteValue;
    }
  }

  private sealed class SByteValue : IOperand
  {
    sbyte sbyteValue;
    public SByteValue(sbyte val)
    {
      sbyteValue = val;
    }
    public override Type GetSystemType()
    {
      return typeof(sbyte);
    }
    public override IOperand Clone()
    {
      return new SByteValue(sbyteValue);
    }
    public override object GetValue()
    {
      return sbyteValue;
    }
    public override void SetValue(object obj)
    {
      sbyteValue = Convert.ToSByte(obj);
    }
    public override ValueBase AsValue()
    {
      return new Int32Value(ToInt32());
    }

    // conversions
    public override sbyte ToSByte()
    {
      return sbyteValue;
    }

    public override byte ToByte()
    {
      // The sign is extended first and then truncated, so -1 becomes byte 255, ushort 65535 and
      // uint 4294967295.
      return (byte)sbyteValue;
    }

    public override short ToInt16()
    {
      // Widening keeps the sign, so -5 stays -5.
      return sbyteValue;
    }

    public override ushort ToUInt16()
    {
      return (ushort)sbyteValue;
    }

    public override int ToInt32()
    {
      return sbyteValue;
    }

    public override uint ToUInt32()
    {
      return (uint)sbyteValue;
    }
  }

  private sealed class UInt32Value : IOperand
  {
    uint uintValue;
    public UInt32Value(uint val)
    {
      uintValue = val;
    }
    public override Type GetSystemType()
    {
      return typeof(uint);
    }
    public override IOperand Clone()
    {
      return new UInt32Value(uintValue);
    }
    public override object GetValue()
    {
      return uintValue;
    }
    public override void SetValue(object obj)
    {
      uintValue = Convert.ToUInt32(obj);
    }
    /// <summary>
    /// Promotion goes through the unchecked ToInt32 cast, so values above int.MaxValue wrap:
    /// 4294967295 becomes an Int32Value of -1.
    /// </summary>
    public override ValueBase AsValue()
    {
      return new Int32Value(ToInt32());
    }

    // conversions
    public override sbyte ToSByte()
    {
      // Narrowing keeps only the low bits, so 70000 becomes ushort 4464 and short 4464.
      return (sbyte)uintValue;
    }

    public override byte ToByte()
    {
      return (byte)uintValue;
    }

    public override short ToInt16()
    {
      return (short)uintValue;
    }

    public override ushort ToUInt16()
    {
      return (ushort)uintValue;
    }

    public override int ToInt32()
    {
      return (int)uintValue;
    }

    public override uint ToUInt32()
    {
      return uintValue;
    }
  }

  private sealed partial class UInt64Value : IOperand
  {
    ulong ulongValue;
    public override Type GetSystemType()
    {
      return typeof(ulong);
    }
    public override IOperand Clone()
    {
      return new UInt64Value(ulongValue);
    }
    public override object GetValue()
    {
      return ulongValue;
    }
    public override void SetValue(object obj)
    {
      ulongValue = Convert.ToUInt64(obj);
    }
    /// <summary>
    /// Promotes to a 64-bit Int64Value; values above long.MaxValue wrap, so 18446744073709551615
    /// becomes -1.
    /// </summary>
    public override ValueBase AsValue()
    {
      return new Int64Value(ToInt64());
    }

    // conversions
    public override sbyte ToSByte()
    {
      return (sbyte)ulongValue;
    }

    public override byte ToByte()
    {
      return (byte)ulongValue;
    }

    public override short ToInt16()
    {
      return (short)ulongValue;
    }

    public override ushort ToUInt16()
    {
      return (ushort)ulongValue;
    }

    /// <summary>
    /// Keeps the low 32 bits, so 4294967296 becomes 0.
    /// </summary>
    public override int ToInt32()
    {
      return (int)ulongValue;
    }

    public override uint ToUInt32()
    {
      return (uint)ulongValue;
    }

    public override long ToInt64()
    {
      return (long)ulongValue;
    }

    public override ulong ToUInt64()
    {
      return ulongValue;
    }
  }

  //holds any CLR object
  private sealed class ObjectValue : ValueBase
  {
    object objectValue;
    public ObjectValue(object val)
    {
      objectValue = val;
    }
    public override Type GetSystemType()
    {
      return typeof(object);
    }
    /// <summary>
    /// Always reports Object, whatever the type of the stored instance.
    /// </summary>
    public override TypeCode GetTypeCode()
    {
      return TypeCode.Object;
    }
    public override IOperand Clone()
    {
      return new ObjectValue(objectValue);
    }
    public override object GetValue()
    {
      return objectValue;
    }
    public override void SetValue(object obj)
    {
      objectValue = obj;
    }
    public override bool ToBoolean()
    {
      // An object counts as true when it is non-null, whatever its contents.
      return objectValue != null;
    }
  }

  //holds an object of the given type, converted as a native pointer
  private sealed partial class PointerValue : ValueBase
  {
    /// <summary>
    /// rawValue holds the boxed pointer, and converter is the integer view derived from it;
    /// SetValue updates both so they stay matched.
    /// </summary>
    object rawValue;
    Type clrType;
    IOperand converter;

    /// <summary>
    /// Pointer.Unbox pulls the address out of the boxed pointer, and null maps to zero. The size
    /// check picks a 32-bit or 64-bit operand, so numeric views match the process pointer width.
    /// </summary>
    unsafe static IOperand FromPointer(object obj)
    {
      IntPtr ptr = (obj != null) ? (IntPtr)Pointer.Unbox(obj) : IntPtr.Zero;
      if (sizeof(IntPtr) == sizeof(Int32)) // x86
        return new Int32Value(ptr.ToInt32());
      else
        return new Int64Value(ptr.ToInt64());
    }
    public override Type GetSystemType()
    {
      return clrType;
    }
    public override TypeCode GetTypeCode()
    {
      // The type code follows the pointer width, not clrType, because arithmetic works on the
      // address.
      if (IntPtr.Size == sizeof(Int32))
        return TypeCode.Int32;
      else
        return TypeCode.Int64;
    }
    public override IOperand Clone()
    {
      return new PointerValue(rawValue, clrType);
    }
    public override object GetValue()
    {
      return rawValue;
    }
    public override void SetValue(object obj)
    {
      rawValue = obj;
      // converter has to be rebuilt on every set, or the numeric views below would keep reporting
      // the previous address.
      converter = FromPointer(obj);
    }
    public override bool ToBoolean()
    {
      return rawValue != null;
    }
    //cutom typed ref
    public override sbyte ToSByte()
    {
      // Every numeric view goes through converter, so the address is read as an integer of the
      // process pointer width and then narrowed or widened by that operand.
      return converter.ToSByte();
    }

    public override short ToInt16()
    {
      return converter.ToInt16();
    }

    public override int ToInt32()
    {
      return converter.ToInt32();
    }

    public override long ToInt64()
    {
      return converter.ToInt64();
    }

    public override byte ToByte()
    {
      return converter.ToByte();
    }

    public override ushort ToUInt16()
    {
      return converter.ToUInt16();
    }

    public override uint ToUInt32()
    {
      return converter.ToUInt32();
    }

    public override ulong ToUInt64()
    {
      return converter.ToUInt64();
    }
    public override float ToSingle()
    {
      return converter.ToSingle();
    }

    public override double ToDouble()
    {
      return converter.ToDouble();
    }
    public override IntPtr ToIntPtr()
    {
      return converter.ToIntPtr();
    }

    public override UIntPtr ToUIntPtr()
    {
      return converter.ToUIntPtr();
    }
    unsafe public override void* ToPointer()
    {
      // Unboxes rawValue directly instead of going through converter, giving the stored pointer
      // itself.
      return Pointer.Unbox(rawValue);
    }
    public override object ConvertTo(Type type, bool unsignedSource)
    {
      // Conversion to an arbitrary type is left to the integer view, with unsignedSource passed on
      // unchanged.
      return converter.ConvertTo(type, unsignedSource);
    }
  }

  //holds the boxed value type
  private sealed class HandleValue : ValueBase
  {
    object structValue;
    public HandleValue(object obj)
    {
      // Only a boxed value type or null is accepted; any reference-type object throws
      // ArgumentException, and SetValue applies the same rule.
      if (obj != null && !(obj is ValueType))
        throw new ArgumentException();
      structValue = obj;
    }
    public override Type GetSystemType()
    {
      // Reports the general ValueType, not the concrete struct type of the boxed value.
      return typeof(ValueType);
    }
    public override IOperand Clone()
    {
      return new HandleValue(structValue);
    }
    public override object GetValue()
    {
      return structValue;
    }
    public override void SetValue(object obj)
    {
      if (obj != null && !(obj is ValueType))
        throw new ArgumentException();
      structValue = obj;
    }
  }

  //holds a CLR array
  private sealed partial class ArrayValue : ValueBase
  {
    Array arrayValue;
    public override Type GetSystemType()
    {
      return typeof(Array);
    }
    public override IOperand Clone()
    {
      return new ArrayValue(arrayValue);
    }
    public override object GetValue()
    {
      return arrayValue;
    }
    public override void SetValue(object obj)
    {
      // The cast throws InvalidCastException when obj is not an array; null is stored as is.
      arrayValue = (Array)obj;
    }
    public override bool ToBoolean()
    {
      return arrayValue != null;
    }
  }

  /// <summary>
  /// Subclasses stand for storage locations rather than values, which IsReference signals to
  /// callers.
  /// </summary>
  private abstract class ReferenceHolderBase : ValueBase
  {
    public override bool IsReference()
    {
      return true;
    }
  }

  //passes all operations to the real object
  private sealed class WrappedValue : ReferenceHolderBase
  {
    IOperand innerValue;
    public WrappedValue(IOperand obj)
    {
      innerValue = obj;
    }
    public override Type GetSystemType()
    {
      return innerValue.GetSystemType();
    }
    public override IOperand Clone()
    {
      // The clone shares the same inner operand, so writes through either copy reach the same
      // target.
      return new WrappedValue(innerValue);
    }

    public override object GetValue()
    {
      return innerValue.GetValue();
    }

    public override void SetValue(object obj)
    {
      innerValue.SetValue(obj);
    }

    public override bool ToBoolean()
    {
      return innerValue != null;
    }
  }

  //passes the source value to the receiver
  private sealed class PairOperand : ReferenceHolderBase
  {
    /// <summary>
    /// first is read from and written first. second receives whatever first ends up holding.
    /// </summary>
    IOperand first, second;
    public PairOperand(IOperand a, IOperand b)
    {
      first = a;
      second = b;
    }
    public override Type GetSystemType()
    {
      return first.GetSystemType();
    }
    public override IOperand Clone()
    {
      return new PairOperand(first, second);
    }
    public override object GetValue()
    {
      return first.GetValue();
    }
    public override void SetValue(object obj)
    {
      // second is given first's stored value, not obj, so any conversion first performs carries
      // over. For example, if first is a CharValue, setting 65 gives both operands 'A'.
      first.SetValue(obj);
      second.SetValue(first.GetValue());
    }
    public override bool ToBoolean()
    {
      return first != null;
    }
  }

  //all field operations go through its object
  private sealed partial class FieldOperand : ReferenceHolderBase
  {
    /// <summary>
    /// target is the instance whose field is accessed; for a static field reflection ignores it, so
    /// it can be null.
    /// </summary>
    FieldInfo field;
    object target;
    public override Type GetSystemType()
    {
      return field.FieldType;
    }
    public override IOperand Clone()
    {
      // Clone copies the FieldInfo and target reference, so both copies read and write the same
      // field.
      return new FieldOperand(field, target);
    }
    public override object GetValue()
    {
      return field.GetValue(target);
    }
    public override void SetValue(object obj)
    {
      field.SetValue(target, obj);
    }
  }

  //CLR array item
  private sealed partial class ArrayElementValue : ReferenceHolderBase
  {
    Array array;
    int index;
    public override Type GetSystemType()
    {
      return array.GetType().GetElementType();
    }
    public override IOperand Clone()
    {
      return new ArrayElementValue(array, index);
    }
    public override object GetValue()
    {
      // Array.GetValue(int) expects a one-dimensional array and throws IndexOutOfRangeException
      // for an index outside it.
      return array.GetValue(index);
    }
    public override void SetValue(object obj)
    {
      array.SetValue(obj, index);
    }
    /// <summary>
    /// Emits a small dynamic method on each call because C# can't take the address of an element of
    /// an arbitrary array type directly.
    /// </summary>
    public override UIntPtr ToUIntPtr()
    {
      string szName = "";

      Type retType = typeof(UIntPtr);
      Type[] paramsType = new Type[2];
      paramsType[0] = array.GetType();
      paramsType[1] = typeof(int);
      // The method takes the array's own type and an int and returns UIntPtr. It is owned by the
      // Calculator module, and visibility checks are skipped.
      DynamicMethod dm = new DynamicMethod(szName, retType, paramsType, typeof(Calculator).Module, true);
      ILGenerator il = dm.GetILGenerator();
      il.Emit(OpCodes.Ldarg, 0);
      il.Emit(OpCodes.Ldarg, 1);
      // ldelema pushes a managed reference to the element at the given index. conv.u turns that
      // reference into an unsigned native integer, the element's current address.
      il.Emit(OpCodes.Ldelema, array.GetType().GetElementType());
      il.Emit(OpCodes.Conv_U);
      il.Emit(OpCodes.Ret);
      return (UIntPtr)dm.Invoke(null, new object[] { array, index });
    }
  }

  //holds a method
  private sealed partial class MethodValue : ValueBase
  {
    MethodBase method;
    public override Type GetSystemType()
    {
      return typeof(MethodBase);
    }
    public override IOperand Clone()
    {
      return new MethodValue(method);
    }
    public override object GetValue()
    {
      return method;
    }
    public override void SetValue(object obj)
    {
      method = (MethodBase)obj;
    }
    public override bool ToBoolean()
    {
      return method != null;
    }
    public override IntPtr ToIntPtr()
    {
      // Returns the method's native entry point from its runtime handle; a null method throws
      // NullReferenceException.
      return method.MethodHandle.GetFunctionPointer();
    }
  }

  //represents the native pointer
  private sealed partial class IntPtrValue : ValueBase
  {
    /// <summary>
    /// converter is the width-matched integer view of pointer, rebuilt together with it in
    /// SetValue.
    /// </summary>
    IntPtr pointer;
    IOperand converter;

    static IOperand FromIntPtr(IntPtr ptr)
    {
      // On 64-bit processes ptr.ToInt32 would overflow for large addresses, so it is only called
      // when pointers are 32 bits wide.
      if (IntPtr.Size == sizeof(Int32)) // x86
        return new Int32Value(ptr.ToInt32());
      else
        return new Int64Value(ptr.ToInt64());
    }
    public override Type GetSystemType()
    {
      return typeof(IntPtr);
    }
    public override TypeCode GetTypeCode()
    {
      // Gives Int32 or Int64 depending on which operand FromIntPtr built.
      return converter.GetTypeCode();
    }
    public override IOperand Clone()
    {
      return new IntPtrValue(pointer);
    }
    public override object GetValue()
    {
      return pointer;
    }
    public override void SetValue(object obj)
    {
      pointer = (IntPtr)obj;
      converter = FromIntPtr(pointer);
    }
    public override bool ToBoolean()
    {
      // Only the zero pointer is false; any other address is true.
      return pointer != IntPtr.Zero;
    }
    public override sbyte ToSByte()
    {
      return converter.ToSByte();
    }
    public override short ToInt16()
    {
      return converter.ToInt16();
    }
    public override int ToInt32()
    {
      return converter.ToInt32();
    }
    public override long ToInt64()
    {
      return converter.ToInt64();
    }
    public override byte ToByte()
    {
      return converter.ToByte();
    }
  }
  #endregion
}
