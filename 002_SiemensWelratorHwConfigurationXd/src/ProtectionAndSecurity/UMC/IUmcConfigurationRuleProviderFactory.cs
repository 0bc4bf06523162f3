/*
 * Creates the provider of rules that user management settings are checked against; it takes no
 * arguments.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IUmcConfigurationRuleProviderFactory
    {
        IUmcConfigurationRuleProvider Create();
    }
}
