// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLLogic, as the PLC languages name it:
// the logic behind a text editor view (PLLogicBase): its PL tree, what it tells of changes, and whether it is shown for a compare.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLLogic
    {
        IPLITree Tree { get; }

        bool CompareMode { get; }

        event EventHandler<PLIChangedEventArgs> PLITreeChanged;

        event EventHandler<PLICommandSentEventArgs> PLIChangeActionCommandSent;
    }
}
