using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Calculator 
{
    internal delegate void OpcodeHandler();

	private sealed partial class IntPtrValue : ValueBase
	{
		public override ushort ToUInt16() => converter.ToUInt16();
		public override uint ToUInt32() => converter.ToUInt32();
		public override ulong ToUInt64() => converter.ToUInt64();
		public override float ToSingle() => converter.ToSingle();
		public override double ToDouble() => converter.ToDouble();
		public override IntPtr ToIntPtr() => pointer;
		public override UIntPtr ToUIntPtr() => converter.ToUIntPtr();
		public override unsafe void* ToPointer() => pointer.ToPointer();
		public override object ConvertTo(Type type, bool unsignedSource) => converter.ConvertTo(type, unsignedSource);
	}

    private sealed partial class UIntPtrValue : ValueBase
	{
		private static IOperand WrapUIntPtr(UIntPtr value)
		{
			// Picks the wrapper width from the process pointer size. The cast keeps the bits, so
			// 0xFFFFFFFF on a 32-bit process is held as -1.
			if (IntPtr.Size == 4) {
				return new Int32Value((int)value.ToUInt32());
			}
			return new Int64Value((long)value.ToUInt64());
		}

		public override Type GetSystemType() => typeof(UIntPtr);
		public override TypeCode GetTypeCode() => inner.GetTypeCode();
		public override IOperand Clone() => new UIntPtrValue(rawSize);
		public override object GetValue() => rawSize;
		/// <summary>
		/// Keeps inner in step with rawSize, so every conversion that goes through inner sees the
		/// new value.
		/// </summary>
		public override void SetValue(object value)
		{
			rawSize = (UIntPtr)value;
			inner = WrapUIntPtr(rawSize);
		}

		/// <summary>
		/// Reads rawSize directly rather than going through inner.
		/// </summary>
		public override bool ToBoolean() => rawSize != UIntPtr.Zero;

		public override sbyte ToSByte() => inner.ToSByte();
		public override short ToInt16() => inner.ToInt16();
		public override int ToInt32() => inner.ToInt32();
		public override long ToInt64() => inner.ToInt64();
		public override byte ToByte() => inner.ToByte();
		public override ushort ToUInt16() => inner.ToUInt16();
		public override uint ToUInt32() => inner.ToUInt32();
		public override ulong ToUInt64() => inner.ToUInt64();
		public override float ToSingle() => inner.ToSingle();
		public override double ToDouble() => inner.ToDouble();
		public override IntPtr ToIntPtr() => inner.ToIntPtr();
		public override UIntPtr ToUIntPtr() => rawSize;
		public override unsafe void* ToPointer() => rawSize.ToPointer();
		public override object ConvertTo(Type type, bool unsignedSource) => inner.ConvertTo(type, unsignedSource);

		private UIntPtr rawSize;

		private IOperand inner;
	}

	private sealed partial class EnumAccessor : ValueBase
	{
		/// <summary>
		/// Enum.GetTypeCode reports the underlying integer type. Unsigned values are reinterpreted
		/// bit for bit, so a UInt32 value 0xFFFFFFFF becomes -1 and a large UInt64 becomes a
		/// negative long. Any other type code throws.
		/// </summary>
		static IOperand WrapEnum(Enum e)
		{
			switch (e.GetTypeCode()) {
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
					return new Int32Value((int)Convert.ToUInt32(e));
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
					return new Int32Value(Convert.ToInt32(e));
				case TypeCode.Int64:
					return new Int64Value(Convert.ToInt64(e));
				case TypeCode.UInt64:
					return new Int64Value((long)Convert.ToUInt64(e));
			}
			throw new InvalidOperationException();
		}
		public override IOperand AsUnsigned() => inner.AsUnsigned();
		public override object ConvertTo(Type type, bool unsignedSource) => inner.ConvertTo(type, unsignedSource);
		public override Type GetSystemType() => enumValue.GetType();
		public override TypeCode GetTypeCode() => inner.GetTypeCode();
		public override IOperand Clone() => new EnumAccessor(enumValue);


		public override object GetValue() => enumValue;
		/// <summary>
		/// A null value throws here. A value that is not an Enum fails at the cast below.
		/// </summary>
		public override void SetValue(object value)
		{
			if (value == null) {
				throw new ArgumentException();
			}

			enumValue = (Enum) value;

			inner = WrapEnum(enumValue);
		}
		public override byte ToByte()
		{
			return inner.ToByte();
		}
		public override sbyte ToSByte()
		{
			return inner.ToSByte();
		}
		public override short ToInt16()
		{
			return inner.ToInt16();
		}
		public override ushort ToUInt16()
		{
			return inner.ToUInt16();
		}
		public override int ToInt32()
		{
			return inner.ToInt32();
		}
		public override uint ToUInt32()
		{
			return inner.ToUInt32();
		}
		public override long ToInt64()
		{
			return inner.ToInt64();
		}
		public override ulong ToUInt64()
		{
			return inner.ToUInt64();
		}
		public override float ToSingle()
		{
			return inner.ToSingle();
		}
		public override double ToDouble()
		{
			return inner.ToDouble();
		}
		/// <summary>
		/// On a 32-bit process only the Int32 form is used, so the upper bits of a 64-bit enum
		/// value are not carried into the pointer.
		/// </summary>
		public override IntPtr ToIntPtr()
		{
			long num;
			if (IntPtr.Size == 4) {
				num = ToInt32();
			} else {
				num = ToInt64();
			}
			return new IntPtr(num);
		}
		public override UIntPtr ToUIntPtr()
		{
			ulong num;
			if (IntPtr.Size == 4) {
				num = ToUInt32();
			} else {
				num = ToUInt64();
			}
			return new UIntPtr(num);
		}

		private Enum enumValue;

		private IOperand inner;
	}

	private sealed class MarshalPointerAccessor : ReferenceHolderBase
	{
		public MarshalPointerAccessor(IntPtr pointer, Type valueType)
		{
			this.pointer = pointer;this.valueType = valueType;
		}


		public override Type GetSystemType()
		{
			return typeof(Pointer);
		}

		/// <summary>
		/// Empty marks this as neither a primitive value nor a boxed one.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}

		public override IOperand Clone()
		{
			return new MarshalPointerAccessor(pointer, valueType);
		}

		/// <summary>
		/// Only value types can be read back as objects. A reference valueType throws.
		/// </summary>
		public override object GetValue()
        {
			if (valueType.IsValueType) {
				return Marshal.PtrToStructure(pointer, valueType);
			}
			throw new InvalidOperationException();
		}

		public override void SetValue(object value)
		{
			if (value == null) {
				throw new ArgumentException();
			}
			// StructureToPtr is given false, so whatever the memory held before is overwritten
			// without being freed.
			if (valueType.IsValueType) {
				Marshal.StructureToPtr(value, pointer, false);
				return;
			}
			// When valueType is not a value type, the write width comes from the runtime type of
			// value. Unsigned values are cast to the signed type of the same width, which keeps
			// their bit pattern. Types not listed throw.
			switch (Type.GetTypeCode(value.GetType())) {
			// A char is written as two bytes.
			case TypeCode.Char:
				Marshal.WriteInt16(pointer, Convert.ToChar(value));
				return;
			case TypeCode.SByte:
				Marshal.WriteByte(pointer, (byte)Convert.ToSByte(value));
				return;
			case TypeCode.Byte:
				Marshal.WriteByte(pointer, Convert.ToByte(value));
				return;
			case TypeCode.Int16:
				Marshal.WriteInt16(pointer, Convert.ToInt16(value));
				return;
			case TypeCode.UInt16:
				Marshal.WriteInt16(pointer, (short)Convert.ToUInt16(value));
				return;
			case TypeCode.Int32:
				Marshal.WriteInt32(pointer, Convert.ToInt32(value));
				return;
			case TypeCode.UInt32:
				Marshal.WriteInt32(pointer, (int)Convert.ToUInt32(value));
				return;
			case TypeCode.Int64:
				Marshal.WriteInt64(pointer, Convert.ToInt64(value));
				return;
			case TypeCode.UInt64:
				Marshal.WriteInt64(pointer, (long)Convert.ToUInt64(value));
				return;
			// Stores the IEEE bit pattern, not a numeric conversion.
			case TypeCode.Single:
				byte[] bytes2 = BitConverter.GetBytes(Convert.ToSingle(value));
				Marshal.WriteInt32(pointer, BitConverter.ToInt32(bytes2, 0));
				return;
			case TypeCode.Double:
				byte[] bytes = BitConverter.GetBytes(Convert.ToDouble(value));
				Marshal.WriteInt64(pointer, BitConverter.ToInt64(bytes, 0));
				return;
			}
			throw new ArgumentException();
		}

		public override sbyte ToSByte()
		{
			return (sbyte)Marshal.ReadByte(pointer);
		}

		public override short ToInt16()
		{
			return Marshal.ReadInt16(pointer);
		}


		public override int ToInt32()
		{
			return Marshal.ReadInt32(pointer);
		}


		public override long ToInt64()
		{
			return Marshal.ReadInt64(pointer);
		}


		public override char ToChar()
		{
			return (char)Marshal.ReadInt16(pointer);
		}

		public override byte ToByte()
		{
			return Marshal.ReadByte(pointer);
		}

		public override ushort ToUInt16()
		{
			return (ushort)Marshal.ReadInt16(pointer);
		}

		public override uint ToUInt32()
		{
			return (uint)Marshal.ReadInt32(pointer);
		}

		public override ulong ToUInt64()
		{
			return (ulong)Marshal.ReadInt64(pointer);
		}

		/// <summary>
		/// Reinterprets the four bytes read as a float's bits. For example, 0x3F800000 reads as
		/// 1.0f.
		/// </summary>
		public override float ToSingle()
		{
			int num = Marshal.ReadInt32(pointer);
			byte[] bytes = BitConverter.GetBytes(num);
			return BitConverter.ToSingle(bytes, 0);
		}

		public override double ToDouble()
		{
			long num = Marshal.ReadInt64(pointer);
			byte[] bytes = BitConverter.GetBytes(num);
			return BitConverter.ToDouble(bytes, 0);
		}

		/// <summary>
		/// Reads 4 or 8 bytes depending on the process pointer size.
		/// </summary>
		public override IntPtr ToIntPtr()
		{
			long num;
			if (IntPtr.Size == 4) {
				num = Marshal.ReadInt32(pointer);
			} else {
				num = Marshal.ReadInt64(pointer);
			}
			return new IntPtr(num);
		}

		public override UIntPtr ToUIntPtr()
		{
			ulong num;
			if (IntPtr.Size == 4) {
				num = (uint)Marshal.ReadInt32(pointer);
			} else {
				num = (ulong)Marshal.ReadInt64(pointer);
			}
			return new UIntPtr(num);
		}


		private IntPtr pointer;


		private Type valueType;
	}

	private sealed class FrameEntry
	{
		public FrameEntry(byte kind, int first, int second)
		{
			this.kind = kind;
			this.first = first;
			this.second = second;
		}

		public byte GetKind() => kind;

		public int GetFirst() => first;

		public int GetSecond() => second;

		byte kind;
		int first;
		int second;
	}

	private sealed class Frame
	{
		public int GetStart()
		{
			return start;
		}

		public int GetEnd()
		{
			return end;
		}

		/// <summary>
		/// Orders by start ascending and, on equal starts, by end descending, so an enclosing range
		/// precedes ranges nested in it. Example: (5,20) sorts before (5,10) because 20 compared
		/// with 10 gives 1. A null argument sorts before every frame.
		/// </summary>
		public int Compare(Frame other)
		{
			if (other == null) {
				return 1;
			}
			int i=start.CompareTo(other.GetStart());
			if (i != 0) {
				return i;
			}
			 return other.GetEnd().CompareTo(end);
		}

		public void AddEntry(byte kind,int first, int second)
		{
			entries.Add(new FrameEntry(kind, first, second));
		}
		public List<FrameEntry> GetEntries()
		{
			return entries;
		}

		int start;
		int end;

		List<FrameEntry> entries = new List<FrameEntry>();

	}

}
