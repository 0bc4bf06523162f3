namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Creates native idents in one operand scope of a TypeOperand builder: the generic overloads
    /// reserve a new slot, the numbered ones address an existing slot.
    /// </summary>
    public interface ISlotScope
    {
        TypeOperand SlotBit<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand Slot8<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand Slot16<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand Slot32<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand Slot64<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand SlotReal<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand Pointer<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand;
        TypeOperand SlotBit(int nr);
        TypeOperand Slot8(int nr);
        TypeOperand Slot16(int nr);
        TypeOperand Slot32(int nr);
        TypeOperand Slot64(int nr);
        TypeOperand SlotReal(int nr);
        TypeOperand Pointer(int nr);
    }
}
