using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Runs the common command that reads a CPU's connection to the user management server: its
    /// property adapters by name.
    /// </summary>
    public interface IUmcCommandHandler
    {
        IDictionary<string, IPropertyAdapter> GetProperties();
    }
}
