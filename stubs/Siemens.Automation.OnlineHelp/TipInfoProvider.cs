// Stands in for the host framework's Siemens.Automation.OnlineHelp class TipInfoProvider, as the PLC languages name it.
namespace Siemens.Automation.OnlineHelp
{
    public class TipInfoProvider
    {
    }
}
