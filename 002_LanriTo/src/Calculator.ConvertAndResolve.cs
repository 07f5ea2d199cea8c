using System;
using System.Collections.Generic;
using System.Reflection;

public partial class Calculator
{
    /// <summary>
    /// Wraps a raw value or an existing operand as an operand of the given type. Operands are
    /// converted through their own To* methods and raw values through Convert, so a value such as
    /// long 5 becomes an Int32Value for type int, and an out-of-range value throws
    /// OverflowException.
    /// </summary>
    private unsafe IOperand ConvertValue(object value, Type type)
    {
        IOperand operand = value as IOperand;
        if (type.IsEnum)
        {
            if (operand != null)
            {
                value = operand.GetValue();
            }
            // Raw integers are turned into the enum type here, so 2 becomes the member of type with
            // value 2. A null value becomes the enum's zero value.
            if (value != null && (value as Enum) == null)
            {
                value = Enum.ToObject(type, value);
            }
            Enum enumValue = (value != null) ? (Enum) value : (Enum) Activator.CreateInstance(type);
            return new EnumAccessor(enumValue);
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean:
            {
                bool flag;
                if (operand == null)
                {
                    flag = Convert.ToBoolean(value);
                }
                else
                {
                    flag = operand.ToBoolean();
                }
                return new BoolValue(flag);
            }
            case TypeCode.Char:
            {
                char ch;
                if (operand == null)
                {
                    ch = Convert.ToChar(value);
                }
                else
                {
                    ch = operand.ToChar();
                }
                return new CharValue(ch);
            }
            case TypeCode.SByte:
            {
                sbyte number;
                if (operand == null)
                {
                    number = Convert.ToSByte(value);
                }
                else
                {
                    number = operand.ToSByte();
                }
                return new SByteValue(number);
            }
            case TypeCode.Byte:
            {
                byte number;
                if (operand == null)
                {
                    number = Convert.ToByte(value);
                }
                else
                {
                    number = operand.ToByte();
                }
                return new ByteValue(number);
            }
            case TypeCode.Int16:
            {
                short number;
                if (operand == null)
                {
                    number = Convert.ToInt16(value);
                }
                else
                {
                    number = operand.ToInt16();
                }
                return new Int16Value(number);
            }
            case TypeCode.UInt16:
            {
                ushort number;
                if (operand == null)
                {
                    number = Convert.ToUInt16(value);
                }
                else
                {
                    number = operand.ToUInt16();
                }
                return new UInt16Value(number);
            }
            case TypeCode.Int32:
            {
                int number;
                if (operand == null)
                {
                    number = Convert.ToInt32(value);
                }
                else
                {
                    number = operand.ToInt32();
                }
                return new Int32Value(number);
            }
            case TypeCode.UInt32:
            {
                uint number;
                if (operand == null)
                {
                    number = Convert.ToUInt32(value);
                }
                else
                {
                    number = operand.ToUInt32();
                }
                return new UInt32Value(number);
            }
            case TypeCode.Int64:
            {
                long number;
                if (operand == null)
                {
                    number = Convert.ToInt64(value);
                }
                else
                {
                    number = operand.ToInt64();
                }
                return new Int64Value(number);
            }
            case TypeCode.UInt64:
            {
                ulong number;
                if (operand == null)
                {
                    number = Convert.ToUInt64(value);
                }
                else
                {
                    number = operand.ToUInt64();
                }
                return new UInt64Value(number);
            }
            case TypeCode.Single:
            {
                float number;
                if (operand == null)
                {
                    number = Convert.ToSingle(value);
                }
                else
                {
                    number = operand.ToSingle();
                }
                return new SingleValue(number);
            }
            case TypeCode.Double:
            {
                double number;
                if (operand == null)
                {
                    number = Convert.ToDouble(value);
                }
                else
                {
                    number = operand.ToDouble();
                }
                return new DoubleValue(number);
            }
            case TypeCode.String:
            {
                string str;
                if (operand == null)
                {
                    // A direct cast, so a non-string raw value throws InvalidCastException instead
                    // of being formatted.
                    str = (string) value;
                }
                else
                {
                    str = operand.ToString();
                }
                return new StringBox(str);
            }
            default:
                break;
        }
        if (type == typeof(IntPtr))
        {
            if (operand != null)
            {
                return new IntPtrValue(operand.ToIntPtr());
            }
            // Null maps to IntPtr.Zero, matching the default of the type.
            return new IntPtrValue((value == null) ? IntPtr.Zero : (IntPtr) value);
        }
        if (type == typeof(UIntPtr))
        {
            if (operand != null)
            {
                return new UIntPtrValue(operand.ToUIntPtr());
            }
            return new UIntPtrValue((value == null) ? UIntPtr.Zero : (UIntPtr) value);
        }
        if (type.IsValueType)
        {
            if (operand != null)
            {
                return new HandleValue(operand.GetValue());
            }
            // Null for a value type becomes a default instance, because a struct cannot hold null.
            return new HandleValue((value != null) ? value : Activator.CreateInstance(type));
        }
        if (type.IsArray)
        {
            Array array = (operand == null) ? (Array) value : (Array) operand.GetValue();
            return new ArrayValue(array);
        }
        if (type.IsPointer)
        {
            if (operand != null)
            {
                return new PointerValue(Pointer.Box(operand.ToPointer(), type), type);
            }
            // A null raw value boxes as a null pointer of that type.
            void* pointer = (value == null) ? null : Pointer.Unbox(value);
            return new PointerValue(Pointer.Box(pointer, type), type);
        }
        // Every remaining reference type is wrapped unchanged, and null is kept.
        if (operand == null)
        {
            return new ObjectValue(value);
        }
        return new ObjectValue(operand.GetValue());
    }

    /// <summary>
    /// All four resolvers share one token-keyed cache under one lock. Metadata tokens carry their
    /// table in the top byte, so string, type, method and field tokens do not collide. The cast
    /// after a cache hit still assumes the token is used for only one kind of entry.
    /// </summary>
    private string ResolveString(int token)
    {
        object cached;
        lock (cache)
        {
            string str;
            if (cache.TryGetValue(token, out cached))
            {
                str = (string) cached;
            }
            else
            {
                // A failed resolve throws before Add, so a bad token is never cached.
                string resolved = module.ResolveString(token);
                cache.Add(token, resolved);
                str = resolved;
            }
            return str;
        }
    }

    private Type ResolveType(int token)
    {
        object cached;
        lock (cache)
        {
            if (cache.TryGetValue(token, out cached))
            {
                return (Type) cached;
            }
            Type resolved = module.ResolveType(token);
            cache.Add(token, resolved);
            return resolved;
        }
    }

    private MethodBase ResolveMethod(int token)
    {
        MethodBase method;
        object cached;
        lock (cache)
        {
            if (cache.TryGetValue(token, out cached))
            {
                method = (MethodBase) cached;
            }
            else
            {
                MethodBase resolved = module.ResolveMethod(token);
                cache.Add(token, resolved);
                method = resolved;
            }
        }
        return method;
    }

    private FieldInfo ResolveField(int token)
    {
        FieldInfo field;
        object cached;
        lock (cache)
        {
            if (cache.TryGetValue(token, out cached))
            {
                field = (FieldInfo) cached;
            }
            else
            {
                FieldInfo resolved = module.ResolveField(token);
                cache.Add(token, resolved);
                field = resolved;
            }
        }
        return field;
    }

    /// <summary>
    /// Builds an object with the constructor from arguments on the evaluation stack and returns it
    /// as an operand of the declaring type. constructor must be a ConstructorInfo, or the cast
    /// below throws InvalidCastException.
    /// </summary>
    private IOperand InvokeConstructor(MethodBase constructor)
    {
        ParameterInfo[] parameterInfos = constructor.GetParameters();
        Dictionary<int, IOperand> byRefArguments = new Dictionary<int, IOperand>();
        object[] parameters = new object[parameterInfos.Length];
        // Arguments were pushed first to last, so the last parameter is on top and is popped
        // first.
        for (int index = parameterInfos.Length - 1; index >= 0; index--)
        {
            IOperand operand = PopValue();
            // Operands reporting IsReference are remembered by parameter index so that values
            // the constructor places in the parameters array can be written back to them
            // afterwards.
            if (operand.IsReference())
            {
                byRefArguments[index] = operand;
            }
            Type parameterType = parameterInfos[index].ParameterType;
            parameters[index] = ConvertValue(operand, parameterType).GetValue();
        }
        object instance = ((ConstructorInfo) constructor).Invoke(parameters);
        // Write-back must come after Invoke, because by-reference parameters are only updated in
        // the parameters array during the call.
        foreach (KeyValuePair<int, IOperand> pair in byRefArguments)
        {
            pair.Value.SetValue(parameters[pair.Key]);
        }
        return ConvertValue(instance, constructor.DeclaringType);
    }

    /// <summary>
    /// Emulates Nullable&lt;T&gt; members on a boxed nullable. Boxing a nullable yields either null
    /// or the bare underlying value, so a null instance means "no value". Returns true for every
    /// Nullable&lt;&gt; member, even ones not matched below, and then leaves result unchanged.
    /// </summary>
    private bool TryGetNullableValue(MethodBase method, object instance, ref object result, object[] arguments)
    {
        Type declaringType = method.DeclaringType;
        if (declaringType == null)
        {
            return false;
        }
        if (!declaringType.IsGenericType)
        {
            return false;
        }
        if (declaringType.GetGenericTypeDefinition() != typeof(Nullable<>))
        {
            return false;
        }
        if (string.Equals(method.Name, "get_HasValue", StringComparison.Ordinal))
        {
            result = instance != null;
        }
        else if (string.Equals(method.Name, "get_Value", StringComparison.Ordinal))
        {
            // Matches Nullable<T>.Value, which throws InvalidOperationException when there is no
            // value.
            if (instance == null)
            {
                throw new InvalidOperationException();
            }
            result = instance;
        }
        else if (method.Name.Equals("GetValueOrDefault", StringComparison.Ordinal))
        {
            if (instance == null)
            {
                // No value gives the fallback argument when one is passed, else default(T) of the
                // underlying type, for example 0 for int? or false for bool?.
                instance = arguments.Length > 0 ? arguments[0] : Activator.CreateInstance(Nullable.GetUnderlyingType(method.DeclaringType));
            }
            result = instance;
        }
        return true;
    }
}
