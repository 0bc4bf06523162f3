// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface ISPS7Connection, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface ISPS7Connection
    {
    }
}
