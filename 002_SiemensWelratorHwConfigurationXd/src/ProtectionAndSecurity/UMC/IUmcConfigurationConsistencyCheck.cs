using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Checks a CPU's user management server settings when its consistency is checked.
    /// </summary>
    internal interface IUmcConfigurationConsistencyCheck
    {
        void ConsistencyCheck(IMethodData methodData);
    }
}
