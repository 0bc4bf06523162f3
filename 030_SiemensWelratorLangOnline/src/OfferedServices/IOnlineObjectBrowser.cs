namespace Siemens.Welrator.Lang.Online.OfferedServices
{
    /// <summary>
    /// The online object browser, as its users call it.
    /// </summary>
    public interface IOnlineObjectBrowser
    {
    }
}
