using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Gives the manager of a CPU's user management server settings.
    /// </summary>
    internal interface IUmcManagerFactory
    {
        IUmcManager Create(IConfigObject cpuCommon);
    }
}
