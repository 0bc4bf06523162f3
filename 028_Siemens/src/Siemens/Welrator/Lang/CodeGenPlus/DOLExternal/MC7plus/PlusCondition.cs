namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The condition of an MC7plus instruction, by its code (0 to 32; see Module1.ToUmCondition).
    /// </summary>
    public enum PlusCondition
    {
    // Members the PLC languages name that this copy lacked (values follow the last one).
    CC_UC = 0,
    }
}
