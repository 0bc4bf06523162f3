namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var line xml data changed, as its users build and read it.
    /// </summary>
    public class VarLineXmlDataChanged
    {
    }
}
