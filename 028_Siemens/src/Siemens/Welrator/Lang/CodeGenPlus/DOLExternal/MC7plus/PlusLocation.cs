namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The memory location of an MC7plus operand, by its code (0 to 7; see Module1.ToUmLocationType).
    /// </summary>
    public enum PlusLocation
    {
    }
}
