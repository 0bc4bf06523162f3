using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Runs the common command that reads a CPU's access control configuration: its property adapters
    /// by name.
    /// </summary>
    public interface IAccessControlConfigCommandHandler
    {
        IDictionary<string, IPropertyAdapter> GetProperties();
    }
}
