// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamClientInfoFlags, as the PLC
// languages name it: how a registered callback of a connection or job item is called.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamClientInfoFlags
    {
        None = 0,
        FlagImmediate = 1,
        /// <summary>The callback hears of the state changes of all the OMS connections.</summary>
        AllOmses = 2,
    }
}
