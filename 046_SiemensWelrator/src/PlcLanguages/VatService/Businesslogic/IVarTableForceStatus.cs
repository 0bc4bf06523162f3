namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Marks the table that shows the force status of a device (the values the device forces), as opposed to a force table the user edits.
    /// </summary>
    internal interface IVarTableForceStatus
    {
    }
}
