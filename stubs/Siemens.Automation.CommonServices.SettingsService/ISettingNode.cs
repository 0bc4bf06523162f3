// Stand-in for the host framework: Siemens.Automation.CommonServices.SettingsService interface ISettingNode, a node of the
// settings tree: its name and the nodes below it.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.SettingsService
{
    public interface ISettingNode
    {
        string Name { get; }

        IEnumerable<ISettingNode> ChildSettingNodes { get; }
    }
}
