namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The scope of an MC7plus operand, by its code (0 to 18; see Module1.ToUmScope).
    /// </summary>
    public enum PlusScope
    {
    }
}
