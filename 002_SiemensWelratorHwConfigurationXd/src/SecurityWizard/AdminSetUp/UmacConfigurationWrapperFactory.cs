/*
 * Chooses which user source the admin setup works against. The constructor converts the CPU core
 * object to its config object once. Each CreateUmacConfigurationWrapper call then returns a new
 * wrapper: the UMC wrapper when the CPU supports the UMC mode feature, and the local project users
 * wrapper otherwise.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class UmacConfigurationWrapperFactory:IUmacConfigurationWrapperFactory
    {
        private readonly Basics.Basics.IConfigBase m_Cpu;
        private readonly IUmcUserHwcnModelFactory m_UmcUserHwcnModelFactory;

        internal UmacConfigurationWrapperFactory(ICoreObject cpu, 
            IUmcUserHwcnModelFactory umcUserHwcnModelFactory)
        {
            // The conversion happens once, so every wrapper this factory creates receives the same
            // config object.
            m_Cpu = cpu.GetConfigObject();
            m_UmcUserHwcnModelFactory = umcUserHwcnModelFactory;
        }

        public IUmacAdminSetUpConfigurationWrapper CreateUmacConfigurationWrapper()
        {
            // Is UMAC mode supported?
            if (SecurityWizardHelper.IsUmcModeFeatureSupported(m_Cpu.CoreObject))
            {
                return new UmacAdminSetUpForSecurityWizard(m_Cpu, m_UmcUserHwcnModelFactory);
            }

            // Project is opened in UMC compatibility mode, so select the project users as possible PLCAdministrator
            return new UmacConfigurationWrapperLocalUsers(m_Cpu, m_UmcUserHwcnModelFactory);
        }
    }
}
