namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The service cbdata, as its users build and read it.
    /// </summary>
    public class ServiceCBData
    {
    }
}
