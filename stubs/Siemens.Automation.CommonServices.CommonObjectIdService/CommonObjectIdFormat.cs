// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService enum CommonObjectIdFormat,
// as the PLC languages name it: the options a common object id is written with.
namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    [System.Flags]
    public enum CommonObjectIdFormat
    {
        None = 0,
        StrongCommonObjectId = 1,
        NoAuxiliary = 2,
        Weak = 4,
        ForceUnencoded = 8,
        // As the block interface's clipboard names it: the binary id as a Base64 text behind a prefix.
        BinaryBase64StringWithPrefix = 16,
    }
}
