using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IELink
{
    /// <summary>
    /// The model provider of an IE link (a DLC named by the interface type's "PnIoIELinkModelProviderName"): tells whether
    /// head modules are assigned to the link's interface.
    /// </summary>
    public interface IIELinkModelProvider
    {
        bool HasAssignedHeadModules(ICoreObject interfaceSubmodule);
    }
}
