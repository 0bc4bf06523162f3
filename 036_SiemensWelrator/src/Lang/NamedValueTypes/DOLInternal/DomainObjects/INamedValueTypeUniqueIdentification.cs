namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects
{
    /// <summary>
    /// The id that names a named value type uniquely (its fully qualified name in the library).
    /// </summary>
    public interface INamedValueTypeUniqueIdentification
    {
        string Id { get; }
    }
}
