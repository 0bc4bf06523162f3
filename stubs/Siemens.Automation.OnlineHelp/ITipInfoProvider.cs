// Stands in for the host framework's Siemens.Automation.OnlineHelp interface ITipInfoProvider, as the PLC languages name it.
namespace Siemens.Automation.OnlineHelp
{
    public interface ITipInfoProvider
    {
    }
}
