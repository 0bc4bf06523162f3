// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamBlockLanguage, as the PLC
// languages name it: the language a block read from the controller is written in.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamBlockLanguage
    {
        Undefined = 0,
        LAN_BRIVOBEX = 1,
        Sequence = 2,
        /// <summary>A data block the CPU makes (language 37).</summary>
        OAM_LANG_37_CPU_DB = 37,
        CPU_DB = OAM_LANG_37_CPU_DB,
        Cpu = OAM_LANG_37_CPU_DB,
    }
}
