using System;
using System.Collections.Generic;
using System.Reflection;

public partial class Calculator
{
    /// <summary>
    /// Wraps a raw value or an existing operand as an operand of type g. Operands are converted
    /// through their own To* methods and raw values through Convert, so a value such as long 5
    /// becomes an Int32Value for g = int, and an out-of-range value throws OverflowException.
    /// </summary>
    private unsafe IOperand ConvertValue(object e, Type g)
    {
        IOperand local = e as IOperand;
        if (g.IsEnum)
        {
            if (local != null)
            {
                e = local.GetValue();
            }
            // Raw integers are turned into the enum type here, so 2 becomes the member of g with
            // value 2. A null value becomes the enum's zero value.
            if (e != null && (e as Enum) == null)
            {
                e = Enum.ToObject(g, e);
            }
            Enum enumValue = (e != null) ? (Enum) e : (Enum) Activator.CreateInstance(g);
            return new EnumAccessor(enumValue);
        }
        switch (Type.GetTypeCode(g))
        {
            case TypeCode.Boolean:
            {
                bool flag;
                if (local == null)
                {
                    flag = Convert.ToBoolean(e);
                }
                else
                {
                    flag = local.ToBoolean();
                }
                return new BoolValue(flag);
            }
            case TypeCode.Char:
            {
                char ch;
                if (local == null)
                {
                    ch = Convert.ToChar(e);
                }
                else
                {
                    ch = local.ToChar();
                }
                return new CharValue(ch);
            }
            case TypeCode.SByte:
            {
                sbyte num;
                if (local == null)
                {
                    num = Convert.ToSByte(e);
                }
                else
                {
                    num = local.ToSByte();
                }
                return new SByteValue(num);
            }
            case TypeCode.Byte:
            {
                byte num2;
                if (local == null)
                {
                    num2 = Convert.ToByte(e);
                }
                else
                {
                    num2 = local.ToByte();
                }
                return new ByteValue(num2);
            }
            case TypeCode.Int16:
            {
                short num3;
                if (local == null)
                {
                    num3 = Convert.ToInt16(e);
                }
                else
                {
                    num3 = local.ToInt16();
                }
                return new Int16Value(num3);
            }
            case TypeCode.UInt16:
            {
                ushort num4;
                if (local == null)
                {
                    num4 = Convert.ToUInt16(e);
                }
                else
                {
                    num4 = local.ToUInt16();
                }
                return new UInt16Value(num4);
            }
            case TypeCode.Int32:
            {
                int num5;
                if (local == null)
                {
                    num5 = Convert.ToInt32(e);
                }
                else
                {
                    num5 = local.ToInt32();
                }
                return new Int32Value(num5);
            }
            case TypeCode.UInt32:
            {
                uint num6;
                if (local == null)
                {
                    num6 = Convert.ToUInt32(e);
                }
                else
                {
                    num6 = local.ToUInt32();
                }
                return new UInt32Value(num6);
            }
            case TypeCode.Int64:
            {
                long num7;
                if (local == null)
                {
                    num7 = Convert.ToInt64(e);
                }
                else
                {
                    num7 = local.ToInt64();
                }
                return new Int64Value(num7);
            }
            case TypeCode.UInt64:
            {
                ulong num8;
                if (local == null)
                {
                    num8 = Convert.ToUInt64(e);
                }
                else
                {
                    num8 = local.ToUInt64();
                }
                return new UInt64Value(num8);
            }
            case TypeCode.Single:
            {
                float num9;
                if (local == null)
                {
                    num9 = Convert.ToSingle(e);
                }
                else
                {
                    num9 = local.ToSingle();
                }
                return new SingleValue(num9);
            }
            case TypeCode.Double:
            {
                double num10;
                if (local == null)
                {
                    num10 = Convert.ToDouble(e);
                }
                else
                {
                    num10 = local.ToDouble();
                }
                return new DoubleValue(num10);
            }
            case TypeCode.String:
            {
                string str;
                if (local == null)
                {
                    // A direct cast, so a non-string raw value throws InvalidCastException instead
                    // of being formatted.
                    str = (string) e;
                }
                else
                {
                    str = local.ToString();
                }
                return new StringBox(str);
            }
            default:
                break;
        }
        if (g == typeof(IntPtr))
        {
            if (local != null)
            {
                return new IntPtrValue(local.ToIntPtr());
            }
            // Null maps to IntPtr.Zero, matching the default of the type.
            IntPtr num11 = (e == null) ? IntPtr.Zero : (IntPtr) e;
            return new IntPtrValue(num11);
        }
        if (g == typeof(UIntPtr))
        {
            if (local != null)
            {
                return new UIntPtrValue(local.ToUIntPtr());
            }
            UIntPtr num12 = (e == null) ? UIntPtr.Zero : (UIntPtr) e;
            return new UIntPtrValue(num12);
        }
        if (g.IsValueType)
        {
            if (local != null)
            {
                return new HandleValue(local.GetValue());
            }
            // Null for a value type becomes a default instance, because a struct cannot hold null.
            object obj25 = (e != null) ? e : Activator.CreateInstance(g);
            return new HandleValue(obj25);
        }
        if (g.IsArray)
        {
            Array array = (local == null) ? (Array) e : (Array) local.GetValue();
            return new ArrayValue(array);
        }
        if (g.IsPointer)
        {
            if (local != null)
            {
                void* voidPtr = local.ToPointer();
                object obj4 = Pointer.Box(voidPtr, g);
                return new PointerValue(obj4, g);
            }
            // A null raw value boxes as a null pointer of type g.
            void* pointer = (e == null) ? null : Pointer.Unbox(e);
            object obj27 = Pointer.Box(pointer, g);
            return new PointerValue(obj27, g);
        }
        // Every remaining reference type is wrapped unchanged, and null is kept.
        if (local == null)
        {
            return new ObjectValue(e);
        }
        return new ObjectValue(local.GetValue());
    }

    /// <summary>
    /// All four resolvers share one token-keyed cache under one lock. Metadata tokens carry their
    /// table in the top byte, so string, type, method and field tokens do not collide. The cast
    /// after a cache hit still assumes the token is used for only one kind of entry.
    /// </summary>
    private string ResolveString(int e)
    {
        object obj2;
        Dictionary<int, object> dictionary = cache;
        lock (dictionary)
        {
            string str;
            if (cache.TryGetValue(e, out obj2))
            {
                string str2 = (string) obj2;
                str = str2;
            }
            else
            {
                // A failed resolve throws before Add, so a bad token is never cached.
                string str3 = module.ResolveString(e);
                cache.Add(e, str3);
                str = str3;
            }
            return str;
        }
    }

    private Type ResolveType(int e)
    {
        object obj2;
        lock (cache)
        {
            if (cache.TryGetValue(e, out obj2))
            {
                return (Type) obj2;
            }
            Type type2 = module.ResolveType(e);
            cache.Add(e, type2);
            return type2;
        }
    }

    private MethodBase ResolveMethod(int e)
    {
        MethodBase base2;
        object obj2;
        Dictionary<int, object> dictionary = cache;
        lock (dictionary)
        {
            MethodBase base3;
            if (cache.TryGetValue(e, out obj2))
            {
                MethodBase base4 = (MethodBase) obj2;
                base3 = base4;
            }
            else
            {
                MethodBase base5 = module.ResolveMethod(e);
                cache.Add(e, base5);
                base3 = base5;
            }
            base2 = base3;
        }
        return base2;
    }

    private FieldInfo ResolveField(int e)
    {
        FieldInfo field;
        object obj2;
        Dictionary<int, object> dictionary = cache;
        lock (dictionary)
        {
            if (cache.TryGetValue(e, out obj2))
            {
                FieldInfo field3 = (FieldInfo) obj2;
                field = field3;
            }
            else
            {
                FieldInfo field4 = module.ResolveField(e);
                cache.Add(e, field4);
                field = field4;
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
