/*
 * Gathers the process image aspects of one interface's direct data exchange transfer areas. The
 * helper supplies the local virtual devices and their transfer areas, the process image helper
 * decides whether each area sits in a partition, and the factory wraps each area that does. All
 * three dependencies come in through the constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck.Factory;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    /// <summary>
    /// The transfer areas of the local direct data exchange devices of an interface that lie in a process image
    /// partition (balance group and isochronous areas lie in none), each as a process image aspect.
    /// </summary>
    internal class CCDXVirtualSubmoduleProcessImageAspectProvider : ICCDXVirtualSubmoduleProcessImageAspectProvider
    {
        private readonly ICCDXPlusProcessImageHelper m_ProcessImageHelper;
        private readonly ICCDXHelper m_Helper;
        private readonly ICCDXVirtualSubmoduleProcessImageAspectFactory m_Factory;

        public CCDXVirtualSubmoduleProcessImageAspectProvider(ICCDXPlusProcessImageHelper processImageHelper, ICCDXHelper helper, ICCDXVirtualSubmoduleProcessImageAspectFactory factory)
        {
            // Each dependency is checked here, so a null one fails at construction with
            // ArgumentNullException, not later in the lookup.
            m_ProcessImageHelper = processImageHelper ?? throw new ArgumentNullException(nameof(processImageHelper));
            m_Helper = helper ?? throw new ArgumentNullException(nameof(helper));
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public IList<ICCDXVirtualSubmoduleProcessImageAspect> GetVirtualSubmodulesAsProcessImageAspects(ICoreObject interfaceSubmodule)
        {
            List<ICCDXVirtualSubmoduleProcessImageAspect> aspects = new List<ICCDXVirtualSubmoduleProcessImageAspect>();
            // Devices and their areas are visited in the order the helper returns them, and the
            // result keeps that order.
            foreach (ICoreObject virtualDevice in m_Helper.GetDDXLocalVirtualDevices(interfaceSubmodule))
            {
                foreach (ICoreObject transferArea in m_Helper.GetTransferAreasOfVirtualDevice(virtualDevice))
                {
                    // Only a partition number of zero or more keeps the area; any negative number
                    // drops it.
                    if (m_ProcessImageHelper.GetPipNumberFromTransferArea(transferArea) >= 0)
                    {
                        aspects.Add(m_Factory.Create(transferArea));
                    }
                }
            }
            // A new list is returned on every call. It is empty, not null, when there are no
            // devices or no qualifying areas.
            return aspects;
        }
    }
}
