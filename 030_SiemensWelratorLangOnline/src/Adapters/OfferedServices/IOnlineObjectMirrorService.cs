namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
    /// <summary>
    /// The online object mirror service, as its users call it.
    /// </summary>
    public interface IOnlineObjectMirrorService
    {
    }
}
