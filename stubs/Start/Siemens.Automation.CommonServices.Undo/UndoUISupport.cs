// Stands in for the host framework's undo UI support (the DLC Siemens.Automation.CommonServices.Undo.UndoUISupport): tells
// the views that the undo stack changed. The start's undo stack stays empty (see UndoManager), so it never changes.
using Siemens.Automation.Basics;
using Start.Entries;

namespace Siemens.Automation.CommonServices.Undo
{
    [DlcServiceId("Siemens.Automation.CommonServices.Undo.UndoUISupport")]
    public sealed class UndoUISupport : ServiceDlc, IUndoUISupport
    {
        public event System.EventHandler StackChangedEvent
        {
            add { }
            remove { }
        }
    }
}
