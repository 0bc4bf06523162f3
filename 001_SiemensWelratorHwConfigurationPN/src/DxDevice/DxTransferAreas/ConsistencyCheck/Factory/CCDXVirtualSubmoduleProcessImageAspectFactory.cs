using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck.Factory
{
    /// <summary>Makes the process image aspect of a virtual submodule (a transfer area) of direct data exchange.</summary>
    internal class CCDXVirtualSubmoduleProcessImageAspectFactory : ICCDXVirtualSubmoduleProcessImageAspectFactory
    {
        public ICCDXVirtualSubmoduleProcessImageAspect Create(ICoreObject virtualSubmodule)
        {
            return new CCDXVirtualSubmoduleProcessImageAspect(virtualSubmodule);
        }
    }
}
