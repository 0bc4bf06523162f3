namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The memory area of a direct operand.
    /// </summary>
    public enum Area
    {
        COUNTER,
        TIMER
    }
}
