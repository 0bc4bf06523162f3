using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// The named value types service factory, as its users call it: a registration on the named value types
    /// service of a software target.
    /// </summary>
    public interface INamedValueTypesServiceFactory
    {
        INamedValueTypesServiceCookie CreateCookie(ISwTarget swTarget);
    }
}
