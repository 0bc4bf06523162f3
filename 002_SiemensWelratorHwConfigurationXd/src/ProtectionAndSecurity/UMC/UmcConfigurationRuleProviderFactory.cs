/*
 * Hands out one UmcConfigurationRuleProvider per factory instance: it creates the provider on the
 * first Create call and returns the same object afterwards. Attach accepts any context, including
 * null, and keeps nothing from it.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Factory class for creating UMC configuration rule provider objects.
    /// </summary>
    internal class UmcConfigurationRuleProviderFactory : IAttachable, IUmcConfigurationRuleProviderFactory
    {
        private IUmcConfigurationRuleProvider m_ConfigurationRuleProvider;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        IUmcConfigurationRuleProvider IUmcConfigurationRuleProviderFactory.Create ()
        {
            // After the first call, this cached instance is returned every time.
            if (m_ConfigurationRuleProvider != null)
            {
                return m_ConfigurationRuleProvider;
            }

            m_ConfigurationRuleProvider = new UmcConfigurationRuleProvider();

            return m_ConfigurationRuleProvider;
        }
    }
}
