/*
 * Builds one process image aspect from a single virtual submodule core object, the unit that the
 * provider returns in lists.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck.Factory
{
    internal interface ICCDXVirtualSubmoduleProcessImageAspectFactory
    {
        ICCDXVirtualSubmoduleProcessImageAspect Create(ICoreObject virtualSubmodule);
    }
}
