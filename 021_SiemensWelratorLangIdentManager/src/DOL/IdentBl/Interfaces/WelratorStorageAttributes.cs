namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
    /// <summary>
    /// The welrator storage attributes, as its users build and read it.
    /// </summary>
    public class WelratorStorageAttributes
    {
    }
}
