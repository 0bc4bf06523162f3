// Stands in for the host framework's Siemens.Automation.OnlineHelp class TipInfoProviderFactory, as the PLC languages name it.
namespace Siemens.Automation.OnlineHelp
{
    public class TipInfoProviderFactory
    {
        public static ITipInfoProvider Create() => new TipInfoProvider();
    }
}
