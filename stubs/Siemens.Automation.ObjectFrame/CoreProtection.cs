// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreProtection, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreProtection
    {
        // Callers compare these with an object's ProtectionMode (GetCoreProtection).
        public const ProtectionMode None = ProtectionMode.None;

        public const ProtectionMode KnowHowWriteProtected = ProtectionMode.KnowHowProtectWithWriteProtection;
    }
}
