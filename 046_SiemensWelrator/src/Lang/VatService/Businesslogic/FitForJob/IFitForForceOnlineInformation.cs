/*
 * Exposes three read-only flags about the offline and online state for force jobs.
 */
namespace Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob
{
    internal interface IFitForForceOnlineInformation
    {
        bool OfflineOnlineMismatch { get; }

        bool IsInForceJob { get; }

        bool IsOfflinePlc300ConnectedToPlc400Online { get; }
    }
}
