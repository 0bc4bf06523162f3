// Stands in for the host framework's Siemens.Automation.CommonServices.Undo event data UndoEventArgs: told when an undo or
// redo ran, with which of the two it was.
namespace Siemens.Automation.CommonServices.Undo
{
    public class UndoEventArgs : System.EventArgs
    {
        public UndoEventArgs()
        {
        }

        public UndoEventArgs(UndoAction operation)
        {
            Operation = operation;
        }

        public UndoAction Operation { get; }
    }
}
