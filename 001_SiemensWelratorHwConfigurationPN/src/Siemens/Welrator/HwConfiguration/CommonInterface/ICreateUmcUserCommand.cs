using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The command that creates a user of the project's user management for a CPU.
    /// </summary>
    public interface ICreateUmcUserCommand : IBaseCommand
    {
        /// <summary>Adds the creation of the user of that name and password.</summary>
        IBaseCommandItem CreateUmcUserCommandItem(ICoreObject cpu, string userName, SecureString password);

        /// <summary>What the command gives back besides its result (e.g. the "User" it created).</summary>
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; }
    }
}
