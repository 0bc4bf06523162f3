using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Runs the common commands on a CPU's protection access: reads its properties by name and saves
    /// its access level and the passwords of the levels.
    /// </summary>
    public interface IProtectionAccessCommandHandler
    {
        IPropertyContainer GetProperties(ICoreObject cpuCommon, IList<string> propertyNames);

        bool SaveProtectionAccessPassword(ICoreObject cpuCommon, PlusProtectionAccessLevel protectionLevel, SecureString password);

        bool ResetProtectionAccessPassword(ICoreObject cpuCommon, PlusProtectionAccessLevel protectionLevel);

        bool SaveProtectionAccessLevel(ICoreObject cpuCommon, PlusProtectionAccessLevel accessLevel);
    }
}
