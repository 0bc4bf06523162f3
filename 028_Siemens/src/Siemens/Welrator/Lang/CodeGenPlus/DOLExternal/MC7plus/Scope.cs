namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The scope of a native or indirect operand, by its code.
    /// </summary>
    public enum Scope
    {
		// Names the code generation gives.
		Local = 0,
		GlobalWork = 1,
		TEMPORARY = 2,
		ACCUMULATOR = 3,
    Sc_Global = 4,
    Sc_Var = 5,
    Sc_Interrupt = 6,
    Sc_Label = 7,
    Sc_Timer = 8,
    Sc_Counter = 9,
    Sc_Block = 10,
    Sc_Symbol = 11,
    Sc_Unspecified = 12,
    Sc_OrgBlock = 13,
    Sc_Const = 14,
    Sc_Local = 15,
    }
}
