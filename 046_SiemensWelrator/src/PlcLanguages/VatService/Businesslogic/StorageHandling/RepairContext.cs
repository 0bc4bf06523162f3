namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The repair context values of the PLC languages, as VatRepairerFactory name them.
    /// </summary>
    public enum RepairContext
    {
        ImportExport
    }
}
