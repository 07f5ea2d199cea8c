using System;

public partial class Calculator
{
	private sealed partial class Int64Value : Calculator.ValueBase
	{
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}
		/// <summary>
		/// The same 64 bits are reinterpreted as unsigned, so -1 becomes 18446744073709551615.
		/// </summary>
		public override Calculator.IOperand AsUnsigned()
		{
			return new Calculator.UInt64Value((ulong)this.int64Value);
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.Int64Value(this.int64Value);
		}
		public override object GetValue()
		{
			return this.int64Value;
		}
		public override void SetValue(object value)
		{
			// Convert rounds fractional input to the nearest even number, so 2.5 gives 2. It
			// throws OverflowException when the value is out of range and gives 0 for null.
			this.int64Value = Convert.ToInt64(value);
		}
		public override bool ToBoolean()
		{
			return this.int64Value != 0L;
		}
		public override char ToChar()
		{
			// These unchecked casts keep the low bits and never throw. For example, 65601 gives
			// 'A', and 300 gives 44 as a byte.
			return (char)this.int64Value;
		}
		public override byte ToByte()
		{
			return (byte)this.int64Value;
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.int64Value;
		}
		public override short ToInt16()
		{
			return (short)this.int64Value;
		}
		public override int ToInt32()
		{
			return (int)this.int64Value;
		}
		public override long ToInt64()
		{
			return this.int64Value;
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.int64Value;
		}
		public override uint ToUInt32()
		{
			return (uint)this.int64Value;
		}
		public override ulong ToUInt64()
		{
			return (ulong)this.int64Value;
		}
		public override float ToSingle()
		{
			return this.int64Value;
		}
		public override double ToDouble()
		{
			return this.int64Value;
		}
		public override IntPtr ToIntPtr()
		{
			// In a 32-bit process, IntPtr(long) throws OverflowException when the value does not
			// fit. Cutting to the low 32 bits first avoids this: 0x100000001 becomes 1.
			if (IntPtr.Size == 4)
			{
				return new IntPtr((int)this.int64Value);
			}
			return new IntPtr(this.int64Value);
		}
		public override UIntPtr ToUIntPtr()
		{
			// This keeps the low 32 bits in a 32-bit process, the same as ToIntPtr.
			if (UIntPtr.Size == 4)
			{
				return new UIntPtr((uint)this.int64Value);
			}
			return new UIntPtr((ulong)this.int64Value);
		}
		public override object ConvertTo(Type targetType, bool fromUnsigned)
		{
			if (targetType == typeof(IntPtr))
			{
				// The whole expression is checked, including the inner cast. With fromUnsigned, a
				// negative value therefore throws OverflowException instead of being read as
				// unsigned. Non-negative values pass through unchanged.
				long value = fromUnsigned ? checked((long)(ulong)this.int64Value) : this.int64Value;
				return new IntPtr(value);
			}
			if (targetType == typeof(UIntPtr))
			{
				// This fromUnsigned path reinterprets the bits without a check, so -1 becomes
				// 18446744073709551615. The signed path throws on any negative value.
				ulong value = fromUnsigned ? (ulong)this.int64Value : checked((ulong)this.int64Value);
				return new UIntPtr(value);
			}
			switch (Type.GetTypeCode(targetType))
			{
			case TypeCode.SByte:
				// With fromUnsigned, the checked cast to ulong rejects negatives, and the outer
				// cast then checks the range: 100 gives 100, while 200 and -1 throw. On the signed
				// path, -1 gives -1.
				return fromUnsigned ? checked((sbyte)(ulong)this.int64Value) : checked((sbyte)this.int64Value);
			case TypeCode.Byte:
				return fromUnsigned ? checked((byte)(ulong)this.int64Value) : checked((byte)this.int64Value);
			case TypeCode.Int16:
				return fromUnsigned ? checked((short)(ulong)this.int64Value) : checked((short)this.int64Value);
			case TypeCode.UInt16:
				// The inner cast to uint is checked too, so negative values and values above
				// uint.MaxValue throw.
				return fromUnsigned ? checked((ushort)(uint)this.int64Value) : checked((ushort)this.int64Value);
			case TypeCode.Int32:
				return fromUnsigned ? checked((int)(ulong)this.int64Value) : checked((int)this.int64Value);
			case TypeCode.UInt32:
				return fromUnsigned ? checked((uint)(ulong)this.int64Value) : checked((uint)this.int64Value);
			case TypeCode.Int64:
				return fromUnsigned ? checked((long)(ulong)this.int64Value) : this.int64Value;
			case TypeCode.UInt64:
				// This is an unchecked reinterpretation, the same as the UIntPtr branch.
				return fromUnsigned ? (ulong)this.int64Value : checked((ulong)this.int64Value);
			case TypeCode.Double:
				// Reading -1 as unsigned gives about 1.8446744073709552E19.
				return fromUnsigned ? (double)(ulong)this.int64Value : (double)this.int64Value;
			default:
				throw new ArgumentException();
			}
		}
	}

	private sealed partial class SingleValue : Calculator.ValueBase
	{
		private float singleValue;
		public override Type GetSystemType()
		{
			return typeof(float);
		}
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.SingleValue(this.singleValue);
		}
		public override object GetValue()
		{
			return this.singleValue;
		}
		public override void SetValue(object value)
		{
			this.singleValue = Convert.ToSingle(value);
		}
		public override bool ToBoolean()
		{
			// Convert.ToBoolean returns true for any nonzero value, including NaN.
			return Convert.ToBoolean(this.singleValue);
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.singleValue;
		}
		public override short ToInt16()
		{
			return (short)this.singleValue;
		}
		public override int ToInt32()
		{
			return (int)this.singleValue;
		}
		public override long ToInt64()
		{
			return (long)this.singleValue;
		}
		public override char ToChar()
		{
			return (char)this.singleValue;
		}
		public override byte ToByte()
		{
			return (byte)this.singleValue;
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.singleValue;
		}
		public override uint ToUInt32()
		{
			return (uint)this.singleValue;
		}
		public override ulong ToUInt64()
		{
			return (ulong)this.singleValue;
		}
		public override float ToSingle()
		{
			return this.singleValue;
		}
		public override double ToDouble()
		{
			return this.singleValue;
		}
		public override IntPtr ToIntPtr()
		{
			long value;
			if (IntPtr.Size != 4)
			{
				value = (long)this.singleValue;
			}
			else
			{
				value = (int)this.singleValue;
			}
			return new IntPtr(value);
		}
		public override UIntPtr ToUIntPtr()
		{
			ulong value;
			// IntPtr.Size equals UIntPtr.Size, so this test also picks the pointer width for
			// UIntPtr.
			if (IntPtr.Size != 4)
			{
				value = (ulong)this.singleValue;
			}
			else
			{
				value = (uint)this.singleValue;
			}
			return new UIntPtr(value);
		}
		public override object ConvertTo(Type targetType, bool fromUnsigned)
		{
			// Checked conversions from float throw OverflowException for NaN, infinities and
			// values out of range. Fractions are cut toward zero, so 3.9 gives 3.
			if (targetType == typeof(IntPtr))
			{
				return new IntPtr(checked((long)this.singleValue));
			}
			if (targetType == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)this.singleValue));
			}
			switch (Type.GetTypeCode(targetType))
			{
			case TypeCode.SByte:
				// The checked cast to uint rejects values at or below -1, so fromUnsigned only
				// narrows which inputs are accepted. The Byte, UInt16, Int32 and UInt32 cases
				// ignore fromUnsigned.
				return fromUnsigned ? checked((sbyte)(uint)this.singleValue) : checked((sbyte)this.singleValue);
			case TypeCode.Byte:
				return checked((byte)this.singleValue);
			case TypeCode.Int16:
				return fromUnsigned ? checked((short)(uint)this.singleValue) : checked((short)this.singleValue);
			case TypeCode.UInt16:
				return checked((ushort)this.singleValue);
			case TypeCode.Int32:
				return checked((int)this.singleValue);
			case TypeCode.UInt32:
				return checked((uint)this.singleValue);
			case TypeCode.Int64:
				return checked((long)this.singleValue);
			case TypeCode.UInt64:
				return checked((ulong)this.singleValue);
			// Only the target codes listed above are accepted; any other code throws
			// ArgumentException.
			default:
				throw new ArgumentException();
			}
		}
	}

	private sealed partial class DoubleValue : Calculator.ValueBase
	{
		private double doubleValue;
		public override Type GetSystemType()
		{
			return typeof(double);
		}
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.DoubleValue(this.doubleValue);
		}
		public override object GetValue()
		{
			return this.doubleValue;
		}
		public override void SetValue(object value)
		{
			// This is an unboxing cast, so the argument must be a boxed double. A boxed int throws
			// InvalidCastException, and null throws NullReferenceException.
			this.doubleValue = (double)value;
		}
		public override bool ToBoolean()
		{
			return Convert.ToBoolean(this.doubleValue);
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.doubleValue;
		}
		public override short ToInt16()
		{
			return (short)this.doubleValue;
		}
		public override int ToInt32()
		{
			return (int)this.doubleValue;
		}
		public override long ToInt64()
		{
			return (long)this.doubleValue;
		}
		public override char ToChar()
		{
			return (char)this.doubleValue;
		}
		public override byte ToByte()
		{
			return (byte)this.doubleValue;
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.doubleValue;
		}
		public override uint ToUInt32()
		{
			return (uint)this.doubleValue;
		}
		public override ulong ToUInt64()
		{
			return (ulong)this.doubleValue;
		}
		public override float ToSingle()
		{
			return (float)this.doubleValue;
		}
		public override double ToDouble()
		{
			return this.doubleValue;
		}
		public override IntPtr ToIntPtr()
		{
			long value;
			if (IntPtr.Size != 4)
			{
				value = (long)this.doubleValue;
			}
			else
			{
				value = (int)this.doubleValue;
			}
			return new IntPtr(value);
		}
		public override UIntPtr ToUIntPtr()
		{
			ulong value;
			if (IntPtr.Size != 4)
			{
				value = (ulong)this.doubleValue;
			}
			else
			{
				value = (uint)this.doubleValue;
			}
			return new UIntPtr(value);
		}
		public override object ConvertTo(Type targetType, bool fromUnsigned)
		{
			if (targetType == typeof(IntPtr))
			{
				return new IntPtr(checked((long)this.doubleValue));
			}
			if (targetType == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)this.doubleValue));
			}
			switch (Type.GetTypeCode(targetType))
			{
			case TypeCode.SByte:
				// These follow the same checked rules as SingleValue.ConvertTo.
				return fromUnsigned ? checked((sbyte)(uint)this.doubleValue) : checked((sbyte)this.doubleValue);
			case TypeCode.Byte:
				return checked((byte)this.doubleValue);
			case TypeCode.Int16:
				return fromUnsigned ? checked((short)(uint)this.doubleValue) : checked((short)this.doubleValue);
			case TypeCode.UInt16:
				return checked((ushort)this.doubleValue);
			case TypeCode.Int32:
				return checked((int)this.doubleValue);
			case TypeCode.UInt32:
				return checked((uint)this.doubleValue);
			case TypeCode.Int64:
				return checked((long)this.doubleValue);
			case TypeCode.UInt64:
				return checked((ulong)this.doubleValue);
			case TypeCode.Double:
				return this.doubleValue;
			default:
				throw new ArgumentException();
			}
		}
	}

	private sealed class StringBox : Calculator.ValueBase
	{
		private string stringValue;
		public StringBox(string value)
		{
			this.stringValue = value;
		}
		public override Type GetSystemType()
		{
			return typeof(string);
		}
		public override TypeCode GetTypeCode()
		{
			// This reports Object rather than String, even though GetSystemType returns string.
			return TypeCode.Object;
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.StringBox(this.stringValue);
		}
		public override object GetValue()
		{
			return this.stringValue;
		}
		public override void SetValue(object value)
		{
			string text;
			// Null stays null so that ToBoolean still reports false. Any other value is stored as
			// its Convert.ToString text.
			if (value == null)
			{
				text = null;
			}
			else
			{
				text = Convert.ToString(value);
			}
			this.stringValue = text;
		}
		public override bool ToBoolean()
		{
			// This is true for any text that is not null, whatever it contains.
			return this.stringValue != null;
		}
		public override string ToString()
		{
			return this.stringValue;
		}
	}

	private sealed partial class Int16Value : Calculator.IOperand
	{
		private short int16Value;
		public override Type GetSystemType()
		{
			return typeof(short);
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.Int16Value(this.int16Value);
		}
		public override object GetValue()
		{
			return this.int16Value;
		}
		public override void SetValue(object value)
		{
			this.int16Value = Convert.ToInt16(value);
		}
		/// <summary>
		/// The value widens to a 32-bit holder without loss, so -5 stays -5.
		/// </summary>
		public override Calculator.ValueBase AsValue()
		{
			return new Calculator.Int32Value(this.ToInt32());
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.int16Value;
		}
		public override byte ToByte()
		{
			return (byte)this.int16Value;
		}
		public override short ToInt16()
		{
			return this.int16Value;
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.int16Value;
		}
		public override int ToInt32()
		{
			return this.int16Value;
		}
		/// <summary>
		/// The value is sign-extended first: -1 gives 4294967295 here, and ToUInt16 gives 65535.
		/// </summary>
		public override uint ToUInt32()
		{
			return (uint)this.int16Value;
		}
	}

	private sealed partial class UInt16Value : Calculator.IOperand
	{
		private ushort uint16Value;
		public override Type GetSystemType()
		{
			return typeof(ushort);
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.UInt16Value(this.uint16Value);
		}
		public override object GetValue()
		{
			return this.uint16Value;
		}
		public override void SetValue(object value)
		{
			this.uint16Value = Convert.ToUInt16(value);
		}
		/// <summary>
		/// The value widens without loss, so 65535 stays 65535.
		/// </summary>
		public override Calculator.ValueBase AsValue()
		{
			return new Calculator.Int32Value(this.ToInt32());
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.uint16Value;
		}
		public override byte ToByte()
		{
			return (byte)this.uint16Value;
		}
		/// <summary>
		/// The same 16 bits are reinterpreted as signed, so 65535 gives -1.
		/// </summary>
		public override short ToInt16()
		{
			return (short)this.uint16Value;
		}
		public override ushort ToUInt16()
		{
			return this.uint16Value;
		}
		public override int ToInt32()
		{
			return this.uint16Value;
		}
		public override uint ToUInt32()
		{
			return this.uint16Value;
		}
	}

	private sealed partial class BoolValue : Calculator.IOperand
	{
		private bool booleanValue;
		public BoolValue(bool value)
		{
			this.booleanValue = value;
		}
		public override Type GetSystemType()
		{
			return typeof(bool);
		}
		public override Calculator.IOperand Clone()
		{
			return new Calculator.BoolValue(this.booleanValue);
		}
		public override object GetValue()
		{
			return this.booleanValue;
		}
		public override void SetValue(object value)
		{
			this.booleanValue = Convert.ToBoolean(value);
		}
	}
}
