using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// The var table event support, as its users call it.
    /// </summary>
    internal interface IVarTableEventSupport
    {
        bool SignInForLegitimationErrors { get; }
        IVarTableInternal Table { get; }
        bool SignInForDeviceResult { get; }
        bool SignInForDeviceConditionChanged { get; }
        bool SignInForMonitorJobResults { get; }
        bool SignInForJobLimitationExceeded { get; }
        bool SignInForMarkJobResults { get; }
    }
}
