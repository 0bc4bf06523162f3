namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// The velvo tro entity provider deferred, as its users build and read it.
    /// </summary>
    public class VelvoTroEntityProviderDeferred
    {
    }
}
