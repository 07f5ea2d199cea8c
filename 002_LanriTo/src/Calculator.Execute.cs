using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;

public partial class Calculator
{
	static Calculator()
	{
		cache = new Dictionary<int, object>();
		dynamicMethods = new Dictionary<MethodBase, DynamicMethod>();
	}

	private void PushTypedValue()
	{
		// The type token must be on top of the stack, with the value beneath it.
		Type type = ResolveType(PopValue().ToInt32());
		IOperand operand = PopValue();
		object value = operand.GetValue();
		// A reference type takes a checked cast, which lets null through.
		if (!type.IsValueType)
		{
			if (!IsInstanceOf(value, type))
				throw new InvalidCastException();
			PushValue(operand);
			return;
		}
		if (value == null)
			throw new NullReferenceException();
		// Value types need an exact runtime type match; no widening is done here.
		if (type != value.GetType())
			throw new InvalidCastException();
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean:
				PushValue(new BoolValue((bool)value));
				return;
			case TypeCode.Char:
				PushValue(new CharValue((char)value));
				return;
			case TypeCode.SByte:
				PushValue(new SByteValue((sbyte)value));
				return;
			case TypeCode.Byte:
				PushValue(new ByteValue((byte)value));
				return;
			case TypeCode.Int16:
				PushValue(new Int16Value((short)value));
				return;
			case TypeCode.UInt16:
				PushValue(new UInt16Value((ushort)value));
				return;
			case TypeCode.Int32:
				PushValue(new Int32Value((int)value));
				return;
			case TypeCode.UInt32:
				PushValue(new UInt32Value((uint)value));
				return;
			case TypeCode.Int64:
				PushValue(new Int64Value((long)value));
				return;
			case TypeCode.UInt64:
				PushValue(new UInt64Value((ulong)value));
				return;
			case TypeCode.Single:
				PushValue(new SingleValue((float)value));
				return;
			case TypeCode.Double:
				PushValue(new DoubleValue((double)value));
				return;
			default:
				PushValue(operand);
				return;
		}
	}

	private void ReadMemoryInt32()
	{
		// The offset is taken as unsigned, so a stack value of -1 adds 4294967295 to baseAddress
		// instead of subtracting 1.
		long address = baseAddress + (long)PopValue().ToUInt32();
		int value = Marshal.ReadInt32(new IntPtr(address));
		PushValue(new Int32Value(value));
	}

	private void ResolveTokenHandle()
	{
		int token = PopValue().ToInt32();
		// The top byte of the token selects the resolver; any byte not listed throws
		// InvalidOperationException.
		int table = token >> 24;
		switch (table)
		{
			case 0x01:
			case 0x02:
			case 0x1B:
				PushValue(new HandleValue(module.ModuleHandle.ResolveTypeHandle(token)));
				return;
			case 0x04:
				PushValue(new HandleValue(module.ModuleHandle.ResolveFieldHandle(token)));
				return;
			case 0x06:
			case 0x2B:
				PushValue(new HandleValue(module.ModuleHandle.ResolveMethodHandle(token)));
				return;
			// Tokens with this top byte can name either a field or a method, so field resolution
			// is tried first and any failure falls back to method resolution.
			case 0x0A:
				try
				{
					PushValue(new HandleValue(module.ModuleHandle.ResolveFieldHandle(token)));
				}
				catch
				{
					PushValue(new HandleValue(module.ModuleHandle.ResolveMethodHandle(token)));
				}
				return;
			default:
				throw new InvalidOperationException();
		}
	}

	private void ThrowObjectAsException()
	{
		Exception exception = PopValue().GetValue() as Exception;
		if (exception == null)
			throw new ArgumentException();
		throw exception;
	}

	private void RethrowPending()
	{
		if (pendingException == null)
			throw new InvalidOperationException();
		throw pendingException;
	}

	private void PushIfInstanceOf()
	{
		Type type = ResolveType(PopValue().ToInt32());
		IOperand operand = PopValue();
		if (!IsInstanceOf(operand.GetValue(), type))
			throw new InvalidCastException();
		PushValue(operand);
	}

	private void PushIsInstance()
	{
		Type type = ResolveType(PopValue().ToInt32());
		IOperand operand = PopValue();
		if (!IsInstanceOf(operand.GetValue(), type))
			operand = new ObjectValue(null);
		PushValue(operand);
	}

	private void PushDoubleChecked()
	{
		IOperand operand = PopValue();
		// A value that is not IConvertible becomes NaN instead of failing. An IConvertible value
		// that converts to NaN or infinity throws, and otherwise the original operand is pushed
		// unchanged.
		if (operand.GetValue() is IConvertible)
		{
			double value = operand.ToDouble();
			if (double.IsNaN(value) || double.IsInfinity(value))
				throw new OverflowException();
		}
		else
		{
			operand = new DoubleValue(double.NaN);
		}
		PushValue(operand);
	}

	private unsafe void AllocateNativeBuffer()
	{
		IntPtr size = PopValue().ToIntPtr();
		IntPtr buffer = Marshal.AllocHGlobal(size);
		// Recorded so that Execute frees the buffer when it ends.
		allocations.Add(buffer);
		PushValue(new ObjectValue(Pointer.Box(buffer.ToPointer(), typeof(void*))));
	}

	private void FreeAllocations()
	{
		foreach (IntPtr buffer in allocations)
			Marshal.FreeHGlobal(buffer);
	}

	/// <summary>
	/// Arguments are pushed as one array before the first opcode runs. The loop stops only when an
	/// opcode leaves CurrentOffset at 0, and the top of the stack is the result.
	/// </summary>
	public object Execute(object[] arguments, int offset)
	{
		CurrentOffset = offset;
		PushValue(new ArrayValue(arguments));
		try
		{
			while (true)
			{
				try
				{
					byte opcode = ReadByte();
					opcodeTable[opcode].Invoke();
					if (CurrentOffset == 0)
						break;
				}
				catch (Exception ex)
				{
					// Exceptions from an opcode do not end the loop; HandleException decides where
					// execution continues.
					HandleException(ex);
				}
			}
			return PopValue().GetValue();
		}
		finally
		{
			// Runs on every exit, including a thrown exception. Pointers pushed by
			// AllocateNativeBuffer must not be used after Execute returns.
			FreeAllocations();
		}
	}

	/// <summary>
	/// Wrapper for values on the stack
	/// </summary>
	private abstract class IOperand
	{
		public abstract IOperand Clone();

		public abstract object GetValue();

		public abstract void SetValue(object value);

		public virtual bool IsReference()
		{
			return false;
		}

		public virtual ValueBase AsValue()
		{
			throw new InvalidOperationException();
		}

		public virtual IOperand AsUnsigned()
		{
			return this;
		}

		public virtual Type GetSystemType()
		{
			throw new InvalidOperationException();
		}

		public virtual TypeCode GetTypeCode()
		{
			throw new InvalidOperationException();
		}

		public virtual bool ToBoolean()
		{
			return Convert.ToBoolean(GetValue());
		}
		public virtual sbyte ToSByte()
		{
			return Convert.ToSByte(GetValue());
		}
		public virtual short ToInt16()
		{
			return Convert.ToInt16(GetValue());
		}
		public virtual int ToInt32()
		{
			return Convert.ToInt32(GetValue());
		}

		public virtual long ToInt64()
		{
			return Convert.ToInt64(GetValue());
		}
		public virtual char ToChar()
		{
			return Convert.ToChar(GetValue());
		}
		public virtual byte ToByte()
		{
			return Convert.ToByte(GetValue());
		}
		public virtual ushort ToUInt16()
		{
			return Convert.ToUInt16(GetValue());
		}
		public virtual uint ToUInt32()
		{
			return Convert.ToUInt32(GetValue());
		}

		public virtual ulong ToUInt64()
		{
			return Convert.ToUInt64(GetValue());
		}
		public virtual float ToSingle()
		{
			return Convert.ToSingle(GetValue());
		}

		public virtual double ToDouble()
		{
			return Convert.ToDouble(GetValue());
		}

		public override String ToString()
		{
			object v = GetValue();
			if (v == null)
				return null;
			return Convert.ToString(v);
		}

		public virtual IntPtr ToIntPtr()
		{
			throw new InvalidOperationException();
		}

		public virtual UIntPtr ToUIntPtr()
		{
			throw new InvalidOperationException();
		}

		public virtual unsafe void* ToPointer()
		{
			throw new InvalidOperationException();
		}

		public virtual object ConvertTo(Type target, bool unsignedSource)
		{
			throw new InvalidOperationException();
		}
	}

	private abstract class ValueBase: IOperand
	{
		public override ValueBase AsValue()
		{
			return this;
		}

		/// <summary>
		/// Returns Empty unless a subclass overrides it, as Int32Value does.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}
	}

	private sealed partial class Int32Value: ValueBase
	{
		private int intValue;

		public override Type GetSystemType()
		{
			return typeof(int);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		public override IOperand Clone()
		{
			return new Int32Value(intValue);
		}

		public override object GetValue()
		{
			return intValue;
		}

		public override void SetValue(object value)
		{
			intValue = Convert.ToInt32(value);
		}

		/// <summary>
		/// Any nonzero value is true.
		/// </summary>
		public override bool ToBoolean()
		{
			return intValue != 0;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)intValue;
		}

		public override short ToInt16()
		{
			return (short)intValue;
		}

		public override int ToInt32()
		{
			return intValue;
		}

		public override long ToInt64()
		{
			return intValue;
		}

		public override char ToChar()
		{
			return (char)intValue;
		}

		public override byte ToByte()
		{
			return (byte)intValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)intValue;
		}

		public override uint ToUInt32()
		{
			return (uint)intValue;
		}

		public override ulong ToUInt64()
		{
			// Zero-extends rather than sign-extends, so -1 becomes 4294967295, not ulong.MaxValue.
			return (uint)intValue;
		}

		public override float ToSingle()
		{
			return intValue;
		}

		public override double ToDouble()
		{
			return intValue;
		}

		public override IntPtr ToIntPtr()
		{
			return new IntPtr(intValue);
		}

		public override UIntPtr ToUIntPtr()
		{
			return new UIntPtr((uint)intValue);
		}

		/// <summary>
		/// Reinterprets the bits as unsigned, so -1 becomes 4294967295.
		/// </summary>
		public override IOperand AsUnsigned()
		{
			return new UInt32Value((uint)intValue);
		}

		/// <summary>
		/// When unsignedSource is set, the stored bits are read as uint before converting. For -1
		/// that is 4294967295, so Int64 gives 4294967295 and SByte overflows. Without the flag,
		/// Int64 gives -1 and UInt32 overflows.
		/// </summary>
		public override object ConvertTo(Type target, bool unsignedSource)
		{
			if (target == typeof(IntPtr))
			{
				// On a 32-bit process an unsigned source of 2^31 or more does not fit in a signed
				// pointer and throws OverflowException.
				if (IntPtr.Size == 4)
				{
					if (!unsignedSource)
						return new IntPtr(intValue);
					return new IntPtr(checked((int)(uint)intValue));
				}
				long v;
				if (!unsignedSource)
					v = intValue;
				else
					v = (uint)intValue;
				return new IntPtr(v);
			}
			if (target == typeof(UIntPtr))
			{
				uint v;
				if (!unsignedSource)
					v = checked((uint)intValue);
				else
					v = (uint)intValue;
				return new UIntPtr(v);
			}
			switch (Type.GetTypeCode(target)) 
			{
				case TypeCode.SByte:
					if (!unsignedSource) 
						return checked((sbyte)intValue);
					return checked((sbyte)(uint)intValue);
				case TypeCode.Int16:
					if (!unsignedSource) 
						return checked((short)intValue);
					return checked((short)(uint)intValue);
				case TypeCode.Int32:
					if (!unsignedSource) 
						return intValue;
					return checked((int)(uint)intValue);
				case TypeCode.Int64:
					if (!unsignedSource) 
						return (long)intValue;
					return (long)(uint)intValue;
				case TypeCode.Byte:
					if (!unsignedSource) 
						return checked((byte)intValue);
					return checked((byte)(uint)intValue);
				case TypeCode.UInt16:
					if (!unsignedSource) 
						return checked((ushort)intValue);
					return checked((ushort)(uint)intValue);
				case TypeCode.UInt32:
					if (!unsignedSource) 
						return checked((uint)intValue);
					return (uint)intValue;
				case TypeCode.UInt64:
					if (!unsignedSource) 
						return checked((ulong)intValue);
					return (ulong)(uint)intValue;
				case TypeCode.Double:
					if (!unsignedSource)
						return (double)intValue;
					return (double)(uint)intValue;
				default:
					throw new ArgumentException();
			}
		}
	}

	private sealed partial class Int64Value: ValueBase
	{
		private long int64Value;

		public override Type GetSystemType()
		{
			return typeof(long);
		}
	}
}
