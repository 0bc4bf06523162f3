namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// The rules a connection to the user management server is checked against.
    /// </summary>
    public interface IUmcConfigurationRuleProvider
    {
    }
}
