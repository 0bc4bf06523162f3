namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The version information of a PLC target (its family and firmware version), as the target information gives it.
    /// </summary>
    public interface VelvoTroVersionInfo : VelvoTroVersionInfoAllPlcs, IPlusPlcSecurityInfo
    {
        /// <summary>The mode of the device's security integration (0: none).</summary>
        int CsiMode { get; }

        object PublicId { get; }

        object TargetId { get; }
    }
}
