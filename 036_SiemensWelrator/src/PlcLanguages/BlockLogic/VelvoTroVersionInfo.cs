using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The version information of a PLC target (its family and firmware version), as the target information gives it.
    /// </summary>
    public interface VelvoTroVersionInfo : VelvoTroVersionInfoAllPlcs, IPlusPlcSecurityInfo
    {
        PlcScope PlcScope { get; }

        string SubType { get; }

        bool IsClassicPLC { get; }

        /// <summary>Compares the firmware version with the one given: less than, equal to or greater than zero.</summary>
        int CheckVersion(int majorTarget, int minorTarget = -1);

        bool IsPlcSupported { get; }
        PlcFamily PlcLibraryFamily { get; set; }
        string ConfigTypeName { get; }
        string ConfigTypeVersion { get; }
        string Mlfb { get; }
        /// <summary>The mode of the device's security integration (0: none).</summary>
        int CsiMode { get; }

        object PublicId { get; }

        object TargetId { get; }
    }
}
