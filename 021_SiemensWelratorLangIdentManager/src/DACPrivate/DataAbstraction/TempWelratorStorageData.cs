namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    /// <summary>
    /// The temp welrator storage data, as its users build and read it.
    /// </summary>
    public class TempWelratorStorageData
    {
    }
}
