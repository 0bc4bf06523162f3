namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface
{
    /// <summary>
    /// This interface is used to call MRP Without Role in Ring check.
    /// It is the decentral or HMI counterpart of the PLC-side IMrpWithoutRoleInRingChecker
    /// interface.
    /// </summary>
    internal interface IMrpWithoutRoleInRingChecker
    {
        /// <summary>
        /// Performs a "MRP_WithoutRoleInRing" check on a decentral device or touch panel.
        /// </summary>
        /// <returns>True if check is OK, False if any should be done or an error occurs (accessing the assignmented HMI devices)</returns>
        bool IsMrpWithoutRoleInRing();
    }
}
