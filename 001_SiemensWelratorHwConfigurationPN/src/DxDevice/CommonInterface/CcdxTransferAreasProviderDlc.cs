/*
 * Exposes CCDX transfer-area data through a DLC. One call builds transfer-area DTOs for a CPU, and
 * the other lists an interface submodule's virtual submodules as process-image aspects. Each call
 * builds a fresh provider object and returns its result. The only thing kept between calls is the
 * aspect factory, which is created on first use and reused for the life of this instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck.Factory;
using LibPNExport.DlcImplementation;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.CommonInterface
{
    public class CcdxTransferAreasProviderDlc : Siemens.Welrator.HwConfiguration.Basics.Basics.DlcBase, ICcdxTransferAreasProvider
    {
        #region Properties
        private ICCDXVirtualSubmoduleProcessImageAspectFactory m_Factory;
        /// <summary>
        /// Created lazily on first read and kept, so every aspect request from this instance shares
        /// one factory.
        /// </summary>
        private ICCDXVirtualSubmoduleProcessImageAspectFactory Factory
        {
            get
            {
                if (m_Factory == null)
                {
                    m_Factory = new CCDXVirtualSubmoduleProcessImageAspectFactory();
                }
                return m_Factory;
            }
        }

        #endregion

        #region IDlc Implementation

        /// <summary>
        /// Attaches DLC to the context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>true if successful.</returns>
        public override bool Attach(IWorkingContext workingContext)
        {
            // A null context is rejected before the base attach runs; after that the result is
            // just the outcome of the base attach.
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (base.Attach(workingContext))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clones current DLC implementation object.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Builds a new, empty instance rather than copying this one, so the lazily created
            // factory is not carried over; null comes back when attaching the new instance fails.
            IDlc res;
            res = new CcdxTransferAreasProviderDlc();
            if (!res.Attach(workingContext))
            {
                return null;
            }
            return res;
        }
        #endregion

        #region Implementation of ICCdxTransferAreasProvider interface

        public IList<ICcdxTransferAreaDTO> GetCcdxTransferAreas(ICoreObject cpu)
        {
            // Only the CPU argument is checked here; a fresh DTO builder and list provider are
            // made for every call.
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }
            return new CcdxTransferAreaDtoListProvider(new CcdxTransferAreaDtoBuilder()).BuildTransferAreaDtoListFromCpu(cpu);
        }
        /// <summary>
        /// No null check is done here; the interface submodule goes straight to the provider along
        /// with the shared helper instances and this instance's factory.
        /// </summary>
        public IList<ICCDXVirtualSubmoduleProcessImageAspect> GetVirtualSubmodulesAsProcessImageAspects(ICoreObject interfaceSubmodule)
        {
            return new CCDXVirtualSubmoduleProcessImageAspectProvider(CCDXPlusProcessImageHelper.Instance, CCDXHelper.Instance, this.Factory).GetVirtualSubmodulesAsProcessImageAspects(interfaceSubmodule);
        }
        #endregion
    }
}
