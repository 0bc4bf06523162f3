namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The comment line support of the PLC languages.
    /// </summary>
    public interface ICommentLineSupport
    {
    }
}
