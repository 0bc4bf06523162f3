namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// The ident manager xml, as its users build and read it.
    /// </summary>
    public class IdentManagerXml
    {
    }
}
