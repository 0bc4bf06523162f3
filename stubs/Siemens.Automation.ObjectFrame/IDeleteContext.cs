// Stands in for the host framework's Siemens.Automation.ObjectFrame interface IDeleteContext, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface IDeleteContext
    {
        /// <summary>Whether the object is one of those this operation deletes.</summary>
        bool IsDeleteObject(ICoreObject coreObject);

        /// <summary>Whether the operation was started by the command that updates the user interface's objects.</summary>
        bool IsCalledFromUpdateUICommand();

        /// <summary>What the operation does to the object (a delete, or a move or cut that restores it).</summary>
        Siemens.Automation.ObjectFrame.Meta.Action Action { get; }
    }
}
