using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The version information of a PLC target (its family and firmware version), as the target information gives it.
    /// </summary>
    public interface VelvoTroVersionInfo : IPlusPlcSecurityInfo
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
    }
}
