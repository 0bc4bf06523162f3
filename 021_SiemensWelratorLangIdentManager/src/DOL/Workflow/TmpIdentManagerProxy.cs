namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// The tmp ident manager proxy, as its users build and read it.
    /// </summary>
    public class TmpIdentManagerProxy
    {
    }
}
