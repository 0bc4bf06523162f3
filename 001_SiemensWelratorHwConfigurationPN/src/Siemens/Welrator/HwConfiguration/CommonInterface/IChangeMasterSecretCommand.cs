using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that changes the password of the PLC master secret of a CPU common module (the old
    /// password must match).
    /// </summary>
    public interface IChangeMasterSecretCommand : IBaseCommand
    {
        void AddChangeMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString oldPassword, SecureString newPassword);
    }
}
