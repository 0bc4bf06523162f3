// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICopyContext, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICopyContext
    {
        /// <summary>Whether the objects are copied, cut or moved.</summary>
        Meta.Action Action { get; }

        /// <summary>The object the copies go below.</summary>
        ICoreObject TargetParent { get; }

        /// <summary>How far the operation reaches.</summary>
        Scope OperationScope { get; }

        /// <summary>The copy made of the object in this operation, or null.</summary>
        ICoreObject GetCopy(ICoreObject original);

        /// <summary>Whether the object is a copy made in this operation.</summary>
        bool IsCopyObject(ICoreObject coreObject);

        /// <summary>Whether the object is one of those this operation copies.</summary>
        bool IsSourceObject(ICoreObject coreObject);

        /// <summary>Whether the operation was started by the command that updates the user interface's objects.</summary>
        bool IsCalledFromUpdateUICommand();
    }
}
