using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Calculator {
    /// <summary>
    /// Unwinds the frame stack for a thrown exception. Filter entries divert to a handler and
    /// resume the scan after themselves on the next call. Clause entries catch by type. Finally and
    /// fault entries queue cleanup targets.
    /// </summary>
    private void HandleException(Exception exception) {
        PendingHandlers.Clear();
        JumpTargets.Clear();
        // The stored exception is kept only on the first call, so a resumed scan still pushes the
        // originally thrown exception.
        if (PendingFrame == null) {
            pendingException = exception;
        }

        while (Frames.Count != 0) {
            List<FrameEntry> entries = Frames.Peek().GetEntries();
            // When resuming after a filter entry, the scan continues just past it in the same
            // frame instead of restarting at index 0.
            int start = PendingFrame != null ? entries.IndexOf(PendingFrame) + 1 : 0;
            PendingFrame = null;

            for (int i = start; i < entries.Count; i++) {
                FrameEntry entry = entries[i];
                var kind = (ExceptionHandlingClauseOptions)entry.GetKind();
                if (kind == ExceptionHandlingClauseOptions.Filter) {
                    // The frame is not popped here, because the resumed scan must find this entry
                    // in its entries again.
                    PendingFrame = entry;
                    PendingHandlers.Push(new ObjectValue(pendingException));
                    CurrentOffset = entry.GetSecond();
                    return;
                }
                if (kind != ExceptionHandlingClauseOptions.Clause) {
                    continue;
                }

                Type thrownType = exception.GetType();
                Type catchType = ResolveType(entry.GetSecond());
                // IsSubclassOf is false for the type itself, so exact equality is checked
                // separately.
                if (thrownType == catchType || thrownType.IsSubclassOf(catchType)) {
                    Frames.Pop();
                    PendingHandlers.Push(new ObjectValue(pendingException));
                    CurrentOffset = entry.GetFirst();
                    return;
                }
            }

            Frames.Pop();
            // Walking backwards pushes the earliest-listed cleanup target last, so it is popped
            // and run first. The rest stay queued until the next call clears them.
            for (int i = entries.Count; i > 0; i--) {
                FrameEntry entry = entries[i - 1];
                if (entry.GetKind() == (byte)ExceptionHandlingClauseOptions.Finally
                    || entry.GetKind() == (byte)ExceptionHandlingClauseOptions.Fault) {
                    JumpTargets.Push(entry.GetFirst());
                }
            }

            if (JumpTargets.Count != 0) {
                CurrentOffset = JumpTargets.Pop();
                return;
            }
        }

        // Once every frame is unwound and no cleanup target is left, the exception leaves the
        // interpreter.
        throw exception;
    }

    /// <summary>
    /// Pops a type token, then a holder, then a value. The value is wrapped with the holder when
    /// the holder is a reference.
    /// </summary>
    private void AddOperand() {
        Type type = ResolveType(PopValue().ToInt32());
        IOperand holder = PopValue();
        IOperand operand = ConvertValue(PopValue().GetValue(), type);
        if (holder.IsReference()) {
            operand = new PairOperand(operand, holder);
        }
        Operands.Add(operand);
    }

    /// <summary>
    /// Every frame starting at this offset is pushed in list order, so the last match is peeked
    /// first.
    /// </summary>
    private void EnterFrames() {
        int start = PopValue().ToInt32();
        foreach (Frame frame in entryList) {
            if (frame.GetStart() == start) {
                Frames.Push(frame);
            }
        }
    }

    private void LoadInt32() {
        PushValue(new Int32Value(ReadInt32()));
    }

    private void LoadInt64() {
        PushValue(new Int64Value(ReadInt64()));
    }

    private void LoadSingle() {
        PushValue(new SingleValue(ReadSingle()));
    }

    private void LoadDouble() {
        PushValue(new DoubleValue(ReadDouble()));
    }

    /// <summary>
    /// A null reference is represented as an object value holding null.
    /// </summary>
    private void LoadNull() {
        PushValue(new ObjectValue(null));
    }

    private void LoadString() {
        string text = ResolveString(PopValue().ToInt32());
        PushValue(new StringBox(text));
    }

    private void DuplicateTop() {
        PushValue(PeekValue().Clone());
    }

    private void OpAdd() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(ApplyArithmetic(right, left, false, false));
    }

    private void OpAddOverflow() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(ApplyArithmetic(right, left, true, false));
    }

    private void OpAddOverflowUnsigned() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(ApplyArithmetic(right, left, true, true));
    }

    private void OpSub() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Subtract(left, right, false, false));
    }

    private void OpSubOverflow() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Subtract(left, right, true, false));
    }

    private void OpSubOverflowUnsigned() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Subtract(left, right, true, true));
    }

    private void OpMul() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Multiply(left, right, false, false));
    }

    private void OpMulOverflow() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Multiply(left, right, true, false));
    }

    private void OpMulOverflowUnsigned() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Multiply(left, right, true, true));
    }

    private void OpDiv() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Divide(left, right, false));
    }

    private void OpDivUnsigned() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Divide(left, right, true));
    }

    private void OpRem() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Remainder(left, right, false));
    }

    private void OpRemUnsigned() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(Remainder(left, right, true));
    }

    private void OpAnd() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(BitwiseAnd(left, right));
    }

    private void OpOr() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(BitwiseOr(left, right));
    }

    private void OpXor() {
        IOperand right = PopValue();
        IOperand left = PopValue();
        PushValue(ExclusiveOr(left, right));
    }

    private void OpNot() {
        PushValue(OnesComplement(PopValue()));
    }

    private void OpNeg() {
        PushValue(Negate(PopValue()));
    }

    private void OpShr() {
        IOperand amount = PopValue();
        IOperand value = PopValue();
        PushValue(ShiftRight(value, amount, false));
    }

    private void OpShrUnsigned() {
        IOperand amount = PopValue();
        IOperand value = PopValue();
        PushValue(ShiftRight(value, amount, true));
    }

    private void OpShl() {
        IOperand amount = PopValue();
        IOperand value = PopValue();
        PushValue(ShiftLeft(value, amount));
    }

    private void OpConvertOperand() {
        Type type = ResolveType(PopValue().ToInt32());
        IOperand operand = PopValue();
        PushValue(ConvertValue(operand, type));
    }

    private void OpConvertValue() {
        Type type = ResolveType(PopValue().ToInt32());
        object value = PopValue().ConvertTo(type, false);
        PushValue(ConvertValue(value, type));
    }

    private void OpConvertValueUnsigned() {
        Type type = ResolveType(PopValue().ToInt32());
        object value = PopValue().ConvertTo(type, true);
        PushValue(ConvertValue(value, type));
    }

    /// <summary>
    /// The type token comes from the instruction stream, not from the stack as in the conversions.
    /// </summary>
    private void OpSizeOf() {
        Type type = ResolveType(ReadInt32());
        PushValue(new Int32Value(Marshal.SizeOf(type)));
    }

    private unsafe void LoadIndirect() {
        Type type = ResolveType(PopValue().ToInt32());
        IOperand address = PopValue();
        // A reference is passed on unchanged. Anything else must be a boxed Pointer.
        if (!address.IsReference()) {
            Pointer pointer = address.GetValue() as Pointer;
            if (pointer == null) {
                throw new ArgumentException();
            }
            address = new MarshalPointerAccessor(new IntPtr(Pointer.Unbox(address.GetValue())), type);
        }
        PushValue(ConvertValue(address, type));
    }

    private void LoadField() {
        FieldInfo field = ResolveField(PopValue().ToInt32());
        object target = PopValue().GetValue();
        // Raised explicitly so a null instance target surfaces as NullReferenceException that
        // handlers can catch. For static fields the popped target is ignored.
        if (!field.IsStatic && target == null) {
            throw new NullReferenceException();
        }
        PushValue(ConvertValue(field.GetValue(target), field.FieldType));
    }

    private void LoadFieldAddress() {
        FieldInfo field = ResolveField(PopValue().ToInt32());
        object target = PopValue().GetValue();
        if (!field.IsStatic && target == null) {
            throw new NullReferenceException();
        }
        PushValue(new FieldOperand(field, target));
    }

    /// <summary>
    /// Stack order, from the top down, is token, value, target.
    /// </summary>
    private void StoreField() {
        FieldInfo field = ResolveField(PopValue().ToInt32());
        IOperand value = PopValue();
        object target = PopValue().GetValue();
        if (!field.IsStatic && target == null) {
            throw new NullReferenceException();
        }
        field.SetValue(target, ConvertValue(value, field.FieldType).GetValue());
    }

    /// <summary>
    /// Unlike StoreField, no target slot is popped.
    /// </summary>
    private void StoreStaticField() {
        FieldInfo field = ResolveField(PopValue().ToInt32());
        IOperand value = PopValue();
        field.SetValue(null, ConvertValue(value, field.FieldType).GetValue());
    }
}
