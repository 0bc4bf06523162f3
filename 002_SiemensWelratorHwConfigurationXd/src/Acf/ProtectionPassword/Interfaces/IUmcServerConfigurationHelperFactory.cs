using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// Creates the provider of the UMC server settings of a CPU common module (a service of the working context).
    /// </summary>
    internal interface IUmcServerConfigurationHelperFactory
    {
        IUmcServerPropertyAdapterProvider Create(IConfigObject cpuCommonModule);
    }
}
