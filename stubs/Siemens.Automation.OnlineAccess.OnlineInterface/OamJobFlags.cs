// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamJobFlags, as the PLC languages
// name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    [System.Flags]
    public enum OamJobFlags
    {
        OamJobNoFlags = 0,
    }
}
