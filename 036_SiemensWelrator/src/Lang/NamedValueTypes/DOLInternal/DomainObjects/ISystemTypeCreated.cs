namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects
{
    /// <summary>
    /// Marks a named value type that the system library created (not the user).
    /// </summary>
    public interface ISystemTypeCreated
    {
    }
}
