namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal
{
    /// <summary>
    /// The accessibility of a member at runtime; read-only members are public ones that can't be
    /// written.
    /// </summary>
    public enum RuntimeAccessibility
    {
        Public,
        Protected,
        Private,
        ReadOnly
    }
}
