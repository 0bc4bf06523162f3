// Stands in for the host framework's undo manager (the DLC Siemens.Automation.CommonServices.UndoManager): the project's
// undo stack. The start records no undo unit (no command of the framework runs here), so the stack stays empty: no undo
// runs, the manager stays idle, model changes are allowed and its events are not raised.
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Undo;
using Start.Entries;

namespace Siemens.Automation.CommonServices
{
    [DlcServiceId("Siemens.Automation.CommonServices.UndoManager")]
    public sealed class UndoManager : ServiceDlc, IUndoManager
    {
        public bool ModelChangesAllowed => UndoActionPhase == UndoActionPhase.Idle;

        public UndoActionPhase UndoActionPhase => UndoActionPhase.Idle;

        public event UndoEventHandler DataChangesExecuted
        {
            add { }
            remove { }
        }

        public event UndoEventHandler Executing
        {
            add { }
            remove { }
        }

        public event UndoEventHandler Executed
        {
            add { }
            remove { }
        }
    }
}
