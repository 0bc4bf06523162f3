// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AccessRight.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public enum AccessRight
    {
        None, Read, Write, Granted, GrantedWithClaim, Denied, DeniedPurelyByClaim, Undefined,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Full = 8,
        NoAccess = 9,
        Deny = 10,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FullAccess = 11,
        // The access a protected block gives without its password: 009's blocks set it as Write once protected, and
        // their protection state reads it as MemoryReset (the access of a protected mode).
        MemoryReset = Write,
        OpennessLight = 13,
        AccessDeny = 14,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AccessForbidden = 15,
        Canceled = 16,
        Control = 17,
        Default = 18,
        Execute = 19,
        Failed = 20,
        Login = 21,
        Modify = 22,
        NoAccessControl = 23,
        NoProtection = 24,
        NotAuthorized = 25,
        OnlineWrite = 26,
        PasswordIsSet = 27,
        ProjectProtection = 28,
        ReadAccess = 29,
        ReadParameterize = 30,
        ReadWrite = 31,
        Unknown = 32,
        WriteAccess = 33,
        WriteAccessNoLock = 34,
        // The granted login (Full) as 054's settings command target names it: a login's result at or below it lets the
        // setting be written (None, no password set; Full), the refusal NoAccess lies above it.
        OKWithMaintenanceSwitch = Full,
    }
}
