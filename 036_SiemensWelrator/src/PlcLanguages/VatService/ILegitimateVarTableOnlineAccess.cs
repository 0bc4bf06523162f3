namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The legitimate var table online access of the PLC languages (named by IVarTableInternal, LegitimateVarTableOnlineAccess):
    /// legitimates a table's online jobs at its device and reports a refused legitimation.
    /// </summary>
    internal interface ILegitimateVarTableOnlineAccess
    {
        event Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection.NotifyOnLegitimationError LegitimationErrorEvent;

        bool LegitimateFor(Siemens.Welrator.Lang.Model.Debugging.VatJob job);

        bool LegitimateForEnablePeripheryOutputs();
    }
}
