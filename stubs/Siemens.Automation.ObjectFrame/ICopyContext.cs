// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICopyContext, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICopyContext
    {
        /// <summary>Whether the objects are copied, cut or moved.</summary>
        Meta.Action Action { get; }

        /// <summary>The object the copies go below.</summary>
        ICoreObject TargetParent { get; }

        /// <summary>The copy made of the object in this operation, or null.</summary>
        ICoreObject GetCopy(ICoreObject original);
    }
}
