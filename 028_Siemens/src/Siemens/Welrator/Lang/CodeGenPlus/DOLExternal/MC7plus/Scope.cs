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
		ACCUMULATOR = 3
    }
}
