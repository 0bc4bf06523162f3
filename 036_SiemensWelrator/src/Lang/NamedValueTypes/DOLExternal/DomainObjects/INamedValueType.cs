namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>
    /// The named value type, as its users call it.
    /// </summary>
    public interface INamedValueType
    {
    }
}
