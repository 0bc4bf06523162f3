namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// The named value types service factory, as its users call it.
    /// </summary>
    public interface INamedValueTypesServiceFactory
    {
    }
}
