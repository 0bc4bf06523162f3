// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOMSConnection, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOMSConnection
    {
    }
}
