// Stands in for the host framework's Siemens.Automation.CommonServices.Undo.IUndoDisplayContext.
namespace Siemens.Automation.CommonServices.Undo
{
    public interface IUndoDisplayContext
    {
    }
}
