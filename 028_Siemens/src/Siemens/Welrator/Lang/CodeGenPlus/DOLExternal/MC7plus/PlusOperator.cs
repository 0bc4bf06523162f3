namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The operator of an MC7plus instruction, by its code (0 to 456; see Module1.ToUmPlusOperator).
    /// </summary>
    public enum PlusOperator
    {
    }
}
