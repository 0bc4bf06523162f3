// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IEpromS7BlocksDrive, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IEpromS7BlocksDrive
    {
    }
}
