/*
 * Declares two queries: a long frame class and whether advanced startup is active on the sync
 * domain.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
   public interface IArPropertyIrtService
    {
        long GetPnIoFrameClass();
        bool IsAdvancedStartupModeActiveOnSyncDomain();
    }
}
