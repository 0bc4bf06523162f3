/*
 * Copies the encrypted password attributes from one CPU common submodule onto its partner CPU in
 * an H-system, so both hold the same digests. Repair resolves the CPU of the given submodule and
 * asks the H-system information service whether its device is an H-system. If it is, it gets the
 * partner through GetPLC2, finds that partner's CpuCommon submodule and writes each differing
 * attribute from the local side to the partner. The local submodule is only read and the partner
 * only written. Nothing happens for a non-H-system or when the partner has no CpuCommon.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class HSystemPasswordAttributesRepairer : IProjectRepairer
    {
        /// <summary>
        /// Set on each run of GetHsytemPartner and null until then, so HSystemInformation must not
        /// be read before a repair has resolved the CPU.
        /// </summary>
        private IConfigBase m_cpu;
        private readonly IConfigBase m_CpuCommon;

        private Automation.DomainServices.IHSystemInformation m_HSystemInformation;
        internal Automation.DomainServices.IHSystemInformation HSystemInformation
        {
            get
            {
                if (m_HSystemInformation == null)
                {
                    // Resolved once through the CPU's working context and cached for later calls.
                    m_HSystemInformation = m_cpu.GetWorkingContext().DlcResolver.Get<Automation.DomainServices.IHSystemInformation>();
                }
                return m_HSystemInformation;
            }
        }

        /// <summary>
        /// Written by GetHsytemPartner; it keeps its previous value when no CPU is found for the
        /// submodule.
        /// </summary>
        internal bool IsHSystem { get; private set; }

        internal HSystemPasswordAttributesRepairer(IConfigBase configObject)
        {
            m_CpuCommon = configObject;
        }

        void IProjectRepairer.Repair()
        {
            SyncAttributes();
        }

        private void SyncAttributes()
        {
            var partnerCpu = GetHsytemPartner();
            if (IsHSystem)
            {
                var partnerCpuCommon = GetCpuCommon(partnerCpu);
                if (partnerCpuCommon == null)
                {
                    return;
                }

                foreach (var passwordAttribute in ProtectionPasswordAttributes.PasswordAttributes)
                {
                    SyncPasswordAttributeValues(passwordAttribute, partnerCpuCommon);
                }
            }
        }

        private void SyncPasswordAttributeValues(string passwordAttribute, IConfigBase partnerCpuCommon)
        {
            var localCoreBlob = m_CpuCommon.ConfigObject.AttributeAccess.GetAnyAttribute(passwordAttribute, new AttributeAccessCode(), new Automation.ObjectFrame.CoreBlob());
            var partnerCoreBlob = partnerCpuCommon.AttributeAccess.GetAnyAttribute(passwordAttribute, new AttributeAccessCode(), new Automation.ObjectFrame.CoreBlob());

            // Compares through object.Equals, so the equality defined by the blob type decides;
            // when the values match, the partner attribute is left untouched.
            if (!((object)localCoreBlob).Equals(partnerCoreBlob))
            {
                partnerCpuCommon.AttributeAccess.SetAnyAttribute(passwordAttribute, localCoreBlob);
            }
        }

        private IConfigBase GetHsytemPartner()
        {
            m_cpu = NavigationUtilities.GetCpuOfModule(m_CpuCommon);
            var device = NavigationUtilities.GetDevice(m_cpu);
            IConfigBase hSystemPartner = null;
            if (m_cpu != null)
            {
                IsHSystem = HSystemInformation.IsHSystem(device.CoreObject);
                if (IsHSystem)
                {
                    hSystemPartner = HSystemInformation.GetPLC2(device.CoreObject)?.GetConfigObject();
                }
            }

            return hSystemPartner;
        }

        private IConfigBase GetCpuCommon(IConfigBase partnerCpu)
        {
            var submodulesOfPartnerCpu = NavigationUtilities.GetSubModules(partnerCpu);
            IConfigObject cpuCommon = null;
            foreach (IConfigObject submoduleOfPartnerCpu in submodulesOfPartnerCpu)
            {
                // Takes the first submodule whose subtype text matches exactly, and the loop stops
                // there.
                if (Subtype.Get(submoduleOfPartnerCpu).ToString() == "S71500.CPU.CpuCommon")
                {
                    cpuCommon = submoduleOfPartnerCpu;
                    break;
                }
            }
            if (cpuCommon == null)
            {
                return null;
            }

            return cpuCommon.ConfigObject;
        }
    }
}
