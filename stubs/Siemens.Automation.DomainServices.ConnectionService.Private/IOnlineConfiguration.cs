// Stands in for the host framework's Siemens.Automation.DomainServices.ConnectionService.Private interface IOnlineConfiguration.
namespace Siemens.Automation.DomainServices.ConnectionService.Private
{
    public interface IOnlineConfiguration
    {
        /// <summary>Whether the board can reach the target over IP (the flags of what stands in the way).</summary>
        CanConnectResult CanConnectOverIP(Siemens.Automation.ObjectFrame.ICoreObject boardConfiguration, Siemens.Automation.ObjectFrame.ICoreObject target, bool checkRouting);

        /// <summary>Gives the board IP addresses in the targets' subnets; the addresses added.</summary>
        System.Collections.Generic.IList<System.Net.IPAddress> AddPGIPAddresses(Siemens.Automation.ObjectFrame.ICoreObject boardConfiguration, Siemens.Automation.ObjectFrame.ICoreObjectCollection targets);
    }
}
