namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The location of a native operand's slot, by its code.
    /// </summary>
    public enum Location
    {
    }
}
