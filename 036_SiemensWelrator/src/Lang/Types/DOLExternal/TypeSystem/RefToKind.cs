namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The ref to kind values its users tell apart.
    /// </summary>
    public enum RefToKind
    {
    }
}
