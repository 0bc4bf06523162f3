namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The scope of a native or indirect operand, by its code.
    /// </summary>
    public enum Scope
    {
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Sc_Global = 0,
    Sc_Var = 1,
    Sc_Interrupt = 2,
    Sc_Label = 3,
    Sc_Timer = 4,
    Sc_Counter = 5,
    Sc_Block = 6,
    Sc_Symbol = 7,
    Sc_Unspecified = 8,
    Sc_OrgBlock = 9,
    Sc_Const = 10,
    Sc_Local = 11,
    }
}
