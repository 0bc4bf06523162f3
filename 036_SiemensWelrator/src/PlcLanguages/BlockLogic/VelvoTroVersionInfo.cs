using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The version information of a PLC target (its family and firmware version), as the target information gives it.
    /// </summary>
    public interface VelvoTroVersionInfo
    {
        int CheckVersion(int majorTarget, int minorTarget = -1);
        PlcScope PlcScope { get; }
        bool IsClassicPLC { get; }
        bool IsPlcSupported { get; }
        PlcFamily PlcLibraryFamily { get; set; }
        string ConfigTypeName { get; }
        string ConfigTypeVersion { get; }
        string Mlfb { get; }
    }
}
