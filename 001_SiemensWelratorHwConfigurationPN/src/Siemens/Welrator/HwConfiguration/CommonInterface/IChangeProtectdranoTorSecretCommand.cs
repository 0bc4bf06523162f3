using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that turns the protection of the PLC configuration data by the master secret of a CPU
    /// common module on or off (turning it off asks for the master secret's password).
    /// </summary>
    public interface IChangeProtectdranoTorSecretCommand : IBaseCommand
    {
        void AddAllowMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString oldPassword, bool protectPlcConfiguration);
    }
}
