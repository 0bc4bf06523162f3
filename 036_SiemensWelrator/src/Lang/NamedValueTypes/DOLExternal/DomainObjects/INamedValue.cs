namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>
    /// The named value, as its users call it.
    /// </summary>
    public interface INamedValue
    {
    }
}
