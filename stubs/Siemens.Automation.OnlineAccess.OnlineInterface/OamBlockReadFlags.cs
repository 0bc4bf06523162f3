// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface class OamBlockReadFlags, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public class OamBlockReadFlags
    {
    }
}
