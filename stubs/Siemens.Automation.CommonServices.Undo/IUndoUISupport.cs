// Stands in for the host framework's Siemens.Automation.CommonServices.Undo interface IUndoUISupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Undo
{
    public interface IUndoUISupport
    {
    }
}
