namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers
{
    /// <summary>Results of the checks of the business-logic properties of an isochronous submodule.</summary>
    public static class PnIsochronItemBLC
    {
        /// <summary>Result of checking the clock synchronization mode.</summary>
        public enum ClockSyncModeBLPCheck
        {
            None
        }
    }
}
