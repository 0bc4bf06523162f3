/*
 * Holds the request-type name that the sync-domain upgrade converter compares against in Convert.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    internal class SyncDomainAssignmentConstants
    {
        internal const string AssignedInSyncDomainUpgradeRequest = "AssignedInSyncDomainUpgradeRequest";
    }
}
