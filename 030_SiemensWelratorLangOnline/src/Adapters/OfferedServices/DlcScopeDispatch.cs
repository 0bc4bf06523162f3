namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
    /// <summary>
    /// The dlc scope dispatch to the service <typeparamref name="T"/>, as its users build and read it.
    /// </summary>
    public class DlcScopeDispatch<T>
    {
    }
}
