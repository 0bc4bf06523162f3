using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    /// <summary>
    /// Flattens the transfer areas of every virtual device under each interface submodule into one
    /// list, in the order the navigation returns them.
    /// </summary>
    internal class CcdxTransferAreaDtoListProvider : ICcdxTransferAreaDtoListProvider
    {
        private readonly ICcdxTransferAreaDtoBuilder m_Builder;
        /// <summary>
        /// Replaced with a new list at the start of each build call, which appends to it and
        /// returns it. A second call on the same instance returns only its own DTOs, and callers
        /// do not share one list.
        /// </summary>
        private IList<ICcdxTransferAreaDTO> m_TransferAreas = new List<ICcdxTransferAreaDTO>();

        public CcdxTransferAreaDtoListProvider(ICcdxTransferAreaDtoBuilder builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            m_Builder = builder;
        }

        public IList<ICcdxTransferAreaDTO> BuildTransferAreaDtoListFromInterfaceSubmodule(ICoreObjectCollection interfaceSubmodules)
        {
            if (interfaceSubmodules == null)
            {
                 throw new ArgumentNullException("interfaceSubmodules");
            }

            m_TransferAreas = new List<ICcdxTransferAreaDTO>();
            AddDtosFromInterfaceSubmodules(interfaceSubmodules);

            // Returns the accumulated field itself, not a copy.
            return m_TransferAreas;
        }

        public IList<ICcdxTransferAreaDTO> BuildTransferAreaDtoListFromCpu(ICoreObject cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            // The collection is disposed when this block ends, but the DTOs built from it are
            // already in the list by then.
            using (ICoreObjectCollection interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(cpu))
            {
                if (interfaceSubmodules == null)
                {
                    // may happen for modular cpus if no interface submodule has been plugged
                    //  => no TransferAreaDtos to add
                    return new List<ICcdxTransferAreaDTO>();
                }
                // Goes through the same path, so a CPU build also starts from a new list and does
                // not pick up DTOs from any earlier call on this instance.
                return BuildTransferAreaDtoListFromInterfaceSubmodule(interfaceSubmodules);
            }
        }

        private void AddDtosFromInterfaceSubmodules(ICoreObjectCollection interfaceSubmodules)
        {
            foreach (ICoreObject interfaceSubmodule in interfaceSubmodules)
            {
                AddDtosFromVirtualDevices(interfaceSubmodule);
            }
        }

        private void AddDtosFromVirtualDevices(ICoreObject interfaceSubmodule)
        {
            foreach (ICoreObject virtualDevice in NavigationUtilities.GetDDXLocalVirtualDevices(interfaceSubmodule))
            {
                AddDtosFromTransferAreas(virtualDevice);
            }
        }
        
        private void AddDtosFromTransferAreas(ICoreObject virtualDevice)
        {
            foreach (ICoreObject transferAreaObj in NavigationUtilities.GetTransferAreasOfVirtualDevices(virtualDevice))
            {
                // The builder may return null for a transfer area. Such areas are dropped rather
                // than added as null entries.
                ICcdxTransferAreaDTO tfDto = m_Builder.CreateDtoWithPartners(transferAreaObj);
                if (tfDto != null)
                {
                    m_TransferAreas.Add(tfDto);
                }
            }
        }

    }
}
