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

        /// <summary>The size of the retentive part of the controller's address range (memory, timers, counters).</summary>
        int GetRetainMemorySize(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange);

        void SetRetainMemorySize(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange, int size);

        /// <summary>When a change that matters for loading was last made to the tags of the controller's address range.</summary>
        System.DateTime GetLoadRelevantModifiedTime(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange);

        /// <summary>When a change that matters for loading was last made to the controller's global constants.</summary>
        System.DateTime GetLoadRelevantModifiedTimeForConstants(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);

        /// <summary>Whether the tag table is the controller's default one.</summary>
        bool IsDefaultTagTable(Siemens.Automation.ObjectFrame.ICoreObject tagTable);

        /// <summary>The tag of that name among the objects of the type linked to the controller through the relation (not a member of another); null where none is.</summary>
        IBLTag FindRootTagByName(string name, Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, Siemens.Automation.ObjectFrame.Meta.RelationId relation, bool ignoreCase);
    }
}
