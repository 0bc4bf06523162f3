// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider enum Accessiblity, as the PLC languages name it
// (flags: callers test members with HasFlag).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    [System.Flags]
    public enum Accessiblity
    {
        None = 0,
        Invisible = 1 << 0,
        Visibility = 1 << 1,
        Accessibility = 1 << 2,
        PlcProgram = 1 << 3,
        HmiMonReadOnly = 1 << 4,
        HmiVisible = 1 << 5,
        HmiReadOnly = 1 << 6,
        HmiAccessible = 1 << 7,
        UserHidden = 1 << 8,
        GetAddressBookValue = 1 << 9,
    // The names the OPC export (002) gives these bits, as its copy in 025 tests them.
    IsPlcAccessible = PlcProgram,
    Monitoring = HmiMonReadOnly,
    ReadWrite = Visibility | Accessibility,
    Visible = Visibility,
    Writeable = Accessibility
    }
}
