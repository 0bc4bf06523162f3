using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// The rules a CPU's connection to the user management server is checked against.
    /// </summary>
    internal class UmcConfigurationRuleProvider : IUmcConfigurationRuleProvider
    {
    }
}
