namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>
    /// The data type of a named value type (the elementary type its values have).
    /// </summary>
    public interface INamedValueTypeTypeInfo
    {
    }
}
