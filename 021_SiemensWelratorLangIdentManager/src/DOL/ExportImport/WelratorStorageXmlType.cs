namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// The welrator storage xml type, as its users build and read it.
    /// </summary>
    public class WelratorStorageXmlType
    {
    }
}
