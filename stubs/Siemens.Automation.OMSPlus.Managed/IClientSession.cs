// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IClientSession, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IClientSession
    {
    }
}
