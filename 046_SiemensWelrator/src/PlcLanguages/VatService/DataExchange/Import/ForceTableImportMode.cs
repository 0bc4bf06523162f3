namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    /// <summary>
    /// How an imported force table is merged with an existing one.
    /// </summary>
    enum ForceTableImportMode
    {
        None,
        Override,
        AppendTo,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Cancel = 3,
    }
}
