// Stands in for the host framework's Siemens.Automation.CommonServices.Undo interface IUndoUISupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Undo
{
    public interface IUndoUISupport
    {
        /// <summary>Raised when the undo or redo stack changed.</summary>
        event System.EventHandler StackChangedEvent;
    }
}
