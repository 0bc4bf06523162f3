/*
 * Creates an OMS communication info object for a hardware target CPU, or returns null when the CPU
 * does not support a master secret. Attach must run first, because Create resolves the target
 * through the stored working context. Create loads the hardware target provider and maps the
 * target's entity id to a core object. It then checks support, locates the first submodule whose
 * subtype is CPU common, and wraps a communication role built from that submodule's config object.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    internal class OmsCommunicationInfoFactory : IOmsCommunicationInfoFactory, IAttachable
    {
        #region IAttachable methods
        /// <summary>
        /// Attach only records the context and always reports success; PostAttach does nothing.
        /// </summary>
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        void IAttachable.PostAttach()
        {
        }
        #endregion

        #region IOmsCommunicationInfoFactory methods

        /// <summary>
        /// Method to GetCommunication properties of the specific Cpu 
        /// </summary>
        /// <param name="hwTarget">Hardware target cpu</param>
        /// <returns>Communication properties</returns>
        IOmsCommunicationInfo IOmsCommunicationInfoFactory.Create(IHwTarget hwTarget)
        {
            if (hwTarget == null)
            {
                throw new ArgumentNullException("hwTarget");
            }
            ICoreObject plc = (m_WorkingContext.DlcManager.Load(
                    "Siemens.Simatic.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider", true) as IDomainToCoreObjectSupport).TryGetCoreObject(typeof(IHwTarget), hwTarget.EntityId);

            if (plc == null)
            {
                throw new InvalidOperationException("PLC CoreObject should not be null.");
            }
            // An unsupported CPU returns null instead of throwing, so callers of Create must
            // handle a null result.
            if (!IsMasterSecretSupported(plc))
            {
                return null;
            }
            ICoreObject cpuCommonSubModule = GetCpuCommonSubmodule(plc);
            IConfigObject cpuCommon = cpuCommonSubModule.GetConfigObject();
            IRoleFactory<IOMSCommunicationRole> roleFactory = new OMSCommunicationRoleFactory(cpuCommon);
            return new OmsCommunicationInfo(roleFactory.CreateRole());
        }
        #endregion

        #region private methods

        private bool IsMasterSecretSupported(ICoreObject plc)
        {
            // The flag is read from persistent expando data on the PLC object itself, not from the
            // CPU common submodule.
            plc.GetAttribute("IsMasterSecretSupported", typeof(IPersistentExpandoData).FullName, out bool isMasterSecretSupported, false, true);
            return isMasterSecretSupported;
        }

        /// <summary>
        /// Submodules are scanned in the order GetSubModulesSorted returns them, and the first with
        /// a CpuCommon subtype wins. Null is returned when none matches.
        /// </summary>
        private ICoreObject GetCpuCommonSubmodule(ICoreObject plc)
        {
            var coll = plc.GetSubModulesSorted();
            foreach (ICoreObject subModule in coll)
            {
                var subType = Subtype.Get(subModule);
                if (subType.CpuCommon)
                {
                    return subModule;
                }
            }

            return null;
        }

        #endregion

        #region Private data members
        private IWorkingContext m_WorkingContext;
        #endregion
    }
}
