using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    /// <summary>A virtual submodule (a transfer area) of direct data exchange as a part of a process image.</summary>
    internal class CCDXVirtualSubmoduleProcessImageAspect : ICCDXVirtualSubmoduleProcessImageAspect
    {
        public CCDXVirtualSubmoduleProcessImageAspect(ICoreObject virtualSubmodule)
        {
            VirtualSubmodule = virtualSubmodule;
        }

        public ICoreObject VirtualSubmodule { get; }
    }
}
