namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Outcome of a ring redundancy role check; Empty is the first member and so the default value
    /// of the byte.
    /// </summary>
    internal enum MRPRedundancyRole : byte
    {
        Empty,
        Mrp_NoNetwork,
        Mrp_MaxSizeExceeded,
        Mrp_MoreThanOneManager,
        Mrp_ManagerAndManagerAuto,
        Mrp_NoManager,

        /// <summary>
        /// Used to check IODeviceConnector/MRPRole if "MRP WithoutRoleInRing" is selected.
        /// </summary>
        Mrp_WithoutRoleInRing
    }
}
