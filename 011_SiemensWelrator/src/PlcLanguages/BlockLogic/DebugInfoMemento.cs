/*
 * Holds the debug-info blob that DebugInfoProvider reads, and DebugInfo stays null until it is
 * assigned.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class DebugInfoMemento : IDebugInfoMemento
    {
        public CoreXmlBlob DebugInfo { get; set; }

        [Inject]
        public DebugInfoMemento()
        {

        }
    }
}
