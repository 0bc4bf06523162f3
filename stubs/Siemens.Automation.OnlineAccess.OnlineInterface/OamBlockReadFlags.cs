// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamBlockReadFlags, as the PLC languages name it: what of a block is read from the device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    [System.Flags]
    public enum OamBlockReadFlags
    {
        None = 0,
        AMF_HEADERS_DIREKT = 1,
        ANW_PROGRAMM_DIREKT = 2,
        Autosave = 4,
        BRF_HEADERONLY = 8,
        BRF_UPLOAD = 16,
        GT_RETAIN_PROGRAM = 32,
        HeaderOnly = 64,
        HeaderOnlyOld = 128,
        NoHeader = 256,
        OAM_READ_HEADER = 512,
        OnlyHeader = 1024,
        ResolveExtendedConnections = 2048,
        StructView = 4096,
    }
}
