namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var item xml, as its users call it.
    /// </summary>
    public interface IVarItemXml
    {
    }
}
