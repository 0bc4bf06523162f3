namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>The Ethernet node of a network interface: its IP settings.</summary>
    public interface INodeIE
    {
        /// <summary>Whether the IO device takes its default router from the IO controller.</summary>
        bool IPDefaultRouterIODSync { get; set; }

        /// <summary>The interface submodule the node belongs to.</summary>
        ICoreObject GetNetworkInterface();
    }
}
