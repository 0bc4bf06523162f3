namespace Siemens.Welrator.Lang.Online.Internal.Online
{
    /// <summary>
    /// The mlc databag operations, as its users call it.
    /// </summary>
    public interface IMlcDatabagOperations
    {
    }
}
