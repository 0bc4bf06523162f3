using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that sets up the PLC master secret of a CPU common module: with a first password, or
    /// the switch that encrypts all PLC configuration data with it.
    /// </summary>
    public interface ISetupMasterSecretCommand : IBaseCommand
    {
        void AddSetupMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString newPassword);

        void AddSetMasterSecreteEncryptAllCommandItem(ICoreObject cpuCommonModule, bool protectAllPlcConfigurationData);
    }
}
