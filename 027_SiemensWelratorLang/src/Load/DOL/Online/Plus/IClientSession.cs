namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    /// <summary>
    /// The client session, as its users call it.
    /// </summary>
    public interface IClientSession
    {
    }
}
