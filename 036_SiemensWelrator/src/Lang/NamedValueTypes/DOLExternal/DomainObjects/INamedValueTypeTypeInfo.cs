namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>
    /// The data type of a named value type (the elementary type its values have): as written in its
    /// source, and as the type it stands for.
    /// </summary>
    public interface INamedValueTypeTypeInfo
    {
        string Source { get; }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType Value { get; }
    }
}
