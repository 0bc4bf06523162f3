namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The repair context values of the PLC languages, as VatRepairerFactory name them.
    /// </summary>
    public enum RepairContext
    {
        // The default context (0) is a context of its own: the repairer factory tells it from this one.
        ImportExport = 1
    }
}
