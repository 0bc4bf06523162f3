namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
    /// <summary>
    /// The dlc scope dispatch, as its users build and read it.
    /// </summary>
    public class DlcScopeDispatch
    {
    }
}
