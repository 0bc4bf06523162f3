// Stands in for the host framework's Siemens.Automation.DomainServices interface ITagService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ITagService
    {
        /// <summary>The tags of the controller target (PLC).</summary>
        System.Collections.Generic.IEnumerable<IBLTag> FindControllerTargetTags(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);

        /// <summary>The tags of the controller of the object type (all where it is null).</summary>
        System.Collections.IList FindControllerTargetTags(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType);
        /// <summary>The tag of that name of the controller target; null where it has none.</summary>
        IBLTag FindControllerTargetTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);
        /// <summary>The tags of the controller whose address lies in the address range (inputs, outputs, memory ...).</summary>
        System.Collections.IList FindEamtzTagsByAddressRange(Siemens.Automation.ObjectFrame.ICoreObject controller, SimaticAddressRange addressRange, bool includeStructured);
    }
}
