// Stands in for the host framework's Siemens.Automation.ObjectFrame enum ProtectionMode, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public enum ProtectionMode
    {
        Complete,
        KnowHowBlockCopyProtection,
        None,
        Unprotected,
        KnowHowProtected,
        PasswordKnowHowProtected,
        WriteProtectedExceptInstancesOfTypes,
        WriteProtection,
        ReadWriteProtection,
        ExecutionProtection,
        WriteProtected,
        ReadOnly,
        KnowHowProtection,
        AccessProtection,
    }
}
