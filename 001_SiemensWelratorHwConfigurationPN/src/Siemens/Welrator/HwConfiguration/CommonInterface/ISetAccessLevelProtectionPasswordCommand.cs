using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that sets the password of the protection (access) level a CPU common module is set
    /// to.
    /// </summary>
    public interface ISetAccessLevelProtectionPasswordCommand : IBaseCommand
    {
        void AddAccessLevelProtectionPasswordCommandItem(ICoreObject cpuCommonModule, SecureString password);
    }
}
