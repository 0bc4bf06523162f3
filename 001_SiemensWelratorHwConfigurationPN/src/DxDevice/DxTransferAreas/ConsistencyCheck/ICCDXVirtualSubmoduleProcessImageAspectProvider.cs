/*
 * Collects the process image aspects for the virtual submodules under one interface submodule and
 * returns them as an indexable list.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    public interface ICCDXVirtualSubmoduleProcessImageAspectProvider
    {
        IList<ICCDXVirtualSubmoduleProcessImageAspect> GetVirtualSubmodulesAsProcessImageAspects(ICoreObject interfaceSubmodule);
    }
}
