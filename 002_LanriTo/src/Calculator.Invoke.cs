/*
 * Calls methods for an interpreting stack machine: InvokeMethod calls a reflected method with
 * operands popped off the evaluation stack, and InvokeRoutine runs a routine encoded in the
 * instruction stream on a new Calculator. Both pop arguments last to first and convert each one to
 * its parameter type. They remember operands that are references and, after the call, write the
 * possibly changed argument values back through them. Return values are converted back into
 * operands, and void calls give null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

public partial class Calculator
{
    private IOperand InvokeMethod(MethodBase method, bool isVirtualCall)
    {
        MethodInfo methodInfo = method as MethodInfo;
        ParameterInfo[] parameters = method.GetParameters();
        Dictionary<int, IOperand> byRefArguments = new Dictionary<int, IOperand>();
        object[] arguments = new object[parameters.Length];

        // Arguments are popped last to first because the last one pushed is on top of the stack.
        // Operands reporting IsReference are kept so their values can be written back after the
        // call.
        for (int i = parameters.Length - 1; i >= 0; i--)
        {
            IOperand operand = PopValue();
            if (operand.IsReference())
                byRefArguments[i] = operand;
            arguments[i] = ConvertValue(operand, parameters[i].ParameterType).GetValue();
        }

        IOperand instanceOperand = method.IsStatic ? null : PopValue();
        object instance = instanceOperand != null ? instanceOperand.GetValue() : null;

        if (isVirtualCall && instance == null)
            throw new NullReferenceException();

        object result = null;

        // A struct constructor is run by creating a new boxed value with Activator. The value is
        // stored back only when the target operand is a reference.
        if (method.IsConstructor && method.DeclaringType.IsValueType)
        {
            instance = Activator.CreateInstance(method.DeclaringType, arguments);
            if (instanceOperand != null && instanceOperand.IsReference())
                instanceOperand.SetValue(ConvertValue(instance, method.DeclaringType).GetValue());
        }
        else if (!TryGetNullableValue(method, instance, ref result, arguments))
        {
            // MethodBase.Invoke always dispatches virtually. A call that must bind to exactly this
            // method therefore goes through a stub whose IL uses the call opcode instead of
            // callvirt.
            if (!isVirtualCall && method.IsVirtual && !method.IsFinal)
            {
                // a non-virtual call of a virtual method needs a generated stub
                object[] callArguments = new object[parameters.Length + 1];
                // The instance becomes stub argument 0, so every method argument moves up by one
                // slot.
                callArguments[0] = instance;
                for (int i = 0; i < parameters.Length; i++)
                    callArguments[i + 1] = arguments[i];

                DynamicMethod stub;
                // Looking up and adding the cached stub both happen under the same lock, so a stub
                // is built at most once per method here.
                lock (dynamicMethods)
                {
                    if (!dynamicMethods.TryGetValue(method, out stub))
                    {
                        Type[] parameterTypes = new Type[callArguments.Length];
                        parameterTypes[0] = method.DeclaringType;
                        for (int i = 0; i < parameters.Length; i++)
                            parameterTypes[i + 1] = parameters[i].ParameterType;

                        Type returnType = null;
                        if (methodInfo != null && methodInfo.ReturnType != typeof(void))
                            returnType = methodInfo.ReturnType;

                        stub = new DynamicMethod("", returnType, parameterTypes, typeof(Calculator).Module, true);
                        ILGenerator il = stub.GetILGenerator();
                        // Reference operands are loaded by address with ldarga, so changes made by
                        // the callee land in the stub's argument slot.
                        il.Emit(instanceOperand.IsReference() ? OpCodes.Ldarga : OpCodes.Ldarg, 0);
                        for (int i = 1; i < parameterTypes.Length; i++)
                            il.Emit(byRefArguments.ContainsKey(i - 1) ? OpCodes.Ldarga : OpCodes.Ldarg, i);
                        il.Emit(OpCodes.Call, methodInfo);
                        il.Emit(OpCodes.Ret);

                        dynamicMethods[method] = stub;
                    }
                }

                // Reflection stores by-ref results into callArguments, shifted by one. The map is
                // then cleared so the general write-back below cannot overwrite them with stale
                // values from arguments.
                result = stub.Invoke(null, callArguments);
                foreach (KeyValuePair<int, IOperand> pair in byRefArguments)
                    pair.Value.SetValue(callArguments[pair.Key + 1]);
                byRefArguments.Clear();
            }
            else
            {
                result = method.Invoke(instance, arguments);
            }
        }

        // On the other paths, reflection has updated arguments in place for by-ref parameters.
        foreach (KeyValuePair<int, IOperand> pair in byRefArguments)
            pair.Value.SetValue(arguments[pair.Key]);

        if (methodInfo == null || methodInfo.ReturnType == typeof(void))
            return null;

        return ConvertValue(result, methodInfo.ReturnType);
    }

    private IOperand InvokeRoutine(int offset, bool checkNull)
    {
        // The routine's header is read from the instruction stream at offset, so the current
        // position is saved and restored once the header is read.
        int savedOffset = CurrentOffset;
        CurrentOffset = offset;
        // The header holds an argument count, then one type token per argument stored last to
        // first, then a return type token. With two arguments, the token for argument 1 comes
        // before the one for argument 0.
        ushort argumentCount = (ushort)ReadInt16();
        Dictionary<int, IOperand> byRefArguments = new Dictionary<int, IOperand>();
        object[] arguments = null;

        if (argumentCount > 0)
        {
            arguments = new object[argumentCount];
            for (int i = argumentCount - 1; i >= 0; i--)
            {
                IOperand operand = PopValue();
                if (operand.IsReference())
                    byRefArguments[i] = operand;
                Type parameterType = ResolveType(ReadInt32());
                arguments[i] = ConvertValue(operand, parameterType).GetValue();
            }
        }

        int returnTypeToken = ReadInt32();
        // The body starts right after the header.
        offset = CurrentOffset;
        CurrentOffset = savedOffset;

        // With checkNull, the first argument is treated as the instance and must not be null. A
        // routine with no arguments also throws.
        if (checkNull && (arguments == null || arguments[0] == null))
            throw new NullReferenceException();

        // The body runs on a separate Calculator instance, not on this one's stack.
        object result = new Calculator().Execute(arguments, offset);

        foreach (KeyValuePair<int, IOperand> pair in byRefArguments)
            pair.Value.SetValue(arguments[pair.Key]);

        // A return token of 0 means the routine gives no value.
        if (returnTypeToken != 0)
        {
            Type returnType = ResolveType(returnTypeToken);
            if (returnType != typeof(void))
                return ConvertValue(result, returnType);
        }
        return null;
    }

    private bool IsInstanceOf(object value, Type type)
    {
        // A null value counts as an instance of every type.
        if (value == null)
            return true;

        Type valueType = value.GetType();
        if (valueType == type)
            return true;

        return type.IsAssignableFrom(valueType);
    }
}
