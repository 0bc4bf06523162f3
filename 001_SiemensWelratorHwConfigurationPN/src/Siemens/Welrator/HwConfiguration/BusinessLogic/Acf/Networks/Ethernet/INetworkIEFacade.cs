using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>The Ethernet network functions (a DLC): whether a node's IP address is set in the project.</summary>
    public interface INetworkIEFacade
    {
        bool IsIPConfiguredInProject(IConfigBase node);
    }
}
