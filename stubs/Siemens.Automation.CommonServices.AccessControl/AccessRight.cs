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
        MemoryReset = 12,
        OpennessLight = 13,
        AccessDeny = 14,
    }
}
