/*
 * Declares a resolver that maps previous, current and upgradable versions to an exchange state.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    internal interface IAlgorithmExchangeResolver
    {
        AlgorithmExchangeState GetAlgorithmExchangeState(string prevVersion, string currentVersion,params string[] upgradableVersions);
    }
}
