// Stand-in for the host framework: the command router DLC ("Siemens.Automation.CommonServices.CommandRouter"). It
// keeps the command targets registered, each with its routing level and the command names it registered for,
// until they are unregistered.
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    [DlcServiceId("Siemens.Automation.CommonServices.CommandRouter")]
    public sealed class CommandRouterDlc : ICommandRouter
    {
        readonly List<KeyValuePair<ICommandTarget, KeyValuePair<CommandRoutingLevel, string[]>>> m_Targets = new List<KeyValuePair<ICommandTarget, KeyValuePair<CommandRoutingLevel, string[]>>>();

        public void RegisterCommandTarget(CommandRoutingLevel level, ICommandTarget commandTarget, params string[] commandNames)
        {
            m_Targets.Add(new KeyValuePair<ICommandTarget, KeyValuePair<CommandRoutingLevel, string[]>>(commandTarget, new KeyValuePair<CommandRoutingLevel, string[]>(level, commandNames ?? new string[0])));
        }

        public void UnregisterCommandTarget(ICommandTarget commandTarget)
        {
            m_Targets.RemoveAll(t => ReferenceEquals(t.Key, commandTarget));
        }
    }
}
