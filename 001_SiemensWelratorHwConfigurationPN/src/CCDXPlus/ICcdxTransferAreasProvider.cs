namespace Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

    /// <summary>Lists the transfer areas of direct data exchange of a CPU, and the virtual submodules of an interface as process image parts.</summary>
    public interface ICcdxTransferAreasProvider
    {
        IList<ICcdxTransferAreaDTO> GetCcdxTransferAreas(ICoreObject cpu);

        IList<ICCDXVirtualSubmoduleProcessImageAspect> GetVirtualSubmodulesAsProcessImageAspects(ICoreObject interfaceSubmodule);
    }
}
