namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// The welrator storage xml storage writer v15, as its users build and read it.
    /// </summary>
    public class WelratorStorageXmlStorageWriter_V15
    {
    }
}
