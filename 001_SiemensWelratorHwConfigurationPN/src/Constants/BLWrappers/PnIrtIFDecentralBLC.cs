namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers
{
    /// <summary>Results of the checks of the business-logic properties of the IRT settings of a decentral interface.</summary>
    public static class PnIrtIFDecentralBLC
    {
        /// <summary>Result of checking the RT class.</summary>
        public enum RTClassBLPCheck
        {
            Okay,
            CurrentSyncRoleIsOther,
            RtCommClassInterfaceNotAssigned,
            IRTForSharedDevice
        }
    }
}
