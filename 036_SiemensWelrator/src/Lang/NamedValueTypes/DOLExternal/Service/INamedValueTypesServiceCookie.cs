namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// A registration on the named value types service of one software target: Register gives the
    /// service for as long as the registration lasts, Unregister ends it.
    /// </summary>
    public interface INamedValueTypesServiceCookie
    {
        INamedValueTypesService Register();

        void Unregister();
    }
}
