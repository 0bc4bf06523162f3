// Stands in for the host framework's Siemens.Automation.DomainServices interface ITagService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ITagService
    {
        /// <summary>The tags of the controller target (PLC).</summary>
        System.Collections.Generic.List<IBLTag> FindControllerTargetTags(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);

        /// <summary>The tags of the controller of the object type (all where it is null).</summary>
        System.Collections.IList FindControllerTargetTags(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType);
        /// <summary>The tag of that name of the controller target; null where it has none.</summary>
        IBLTag FindControllerTargetTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);
        /// <summary>The tags of the controller whose address lies in the address range (inputs, outputs, memory ...).</summary>
        System.Collections.IList FindEamtzTagsByAddressRange(Siemens.Automation.ObjectFrame.ICoreObject controller, SimaticAddressRange addressRange, bool includeStructured);

        System.Collections.IList FindControllerTargetTags(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, bool dynamic);
        IBLTag FindControllerTargetTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, bool ignoreCase);
        System.Collections.IList FindControllerTargetTagsByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent);
        System.Collections.IList FindControllerTargetTagsByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType);
        System.Collections.IList FindControllerTargetTagsByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, bool dynamic, bool ignoreCase);
        /// <summary>The tags directly under the parent (a tag table, a controller), by the relation.</summary>
        System.Collections.IList FindRootTags(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, string relation, bool dynamic);
        System.Collections.IList FindRootTagsByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, string relation, bool dynamic, bool ignoreCase);
        IBLTag FindRootTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, string relation, bool ignoreCase);
        IBLTag FindRootTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, string relation, bool ignoreCase);
        /// <summary>The root tag of that name and type under the parent, by the relation given by its id.</summary>
        IBLTag FindRootTagByName(string tagName, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, Siemens.Automation.ObjectFrame.Meta.RelationId relation, bool ignoreCase);
        IBLTag CreateRootTag(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType);
        IBLTag CreateRootTag(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, System.Collections.Generic.IDictionary<string, object> initializer);
        /// <summary>A textual reference to a tag of that name under the parent.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CreateTagsTRef(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo tagType, string name, bool makeUnique);
        void SetReferenceTagsRef(Siemens.Automation.ObjectFrame.ICoreObject refTag, System.Func<Siemens.Automation.ObjectFrame.ICoreObject> provideControllerTag);
        IBLTag GetReferenceTagsRef(Siemens.Automation.ObjectFrame.ICoreObject refTag);
        IBLTag GetRelatedCoreTag(Siemens.Automation.ObjectFrame.ICoreObject refTag);
        IDomainGridObjectCollection CreateCollection(Siemens.Automation.ObjectFrame.ICoreObjectCollection baseCollection);
        Siemens.Automation.Basics.Browsing.IBrowsingFilter CreateTagSimpleFilter(string scope, string target, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo item, string attributeId, object attrValue, TagFilterSimpleOperator op, bool ignoreCase);
        void SuspendCollectionEvents();
        void ResumeCollectionEvents();
        int GetRetainMemorySize(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange);
        /// <summary>The retain memory size of the address range, named as the current program names it.</summary>
        int GetRetainMemorySize(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, WelratorAddressRange addressRange);
        void SetRetainMemorySize(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange, int value);
        System.DateTime GetLoadRelevantModifiedTime(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange);
        void SetLoadRelevantModifiedTime(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, SimaticAddressRange addressRange, System.DateTime value);
        System.DateTime GetLoadRelevantModifiedTimeForConstants(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);
        void SetLoadRelevantModifiedTimeForConstants(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, System.DateTime value);
        Siemens.Automation.ObjectFrame.ICoreObjectCollection GetDefaultTagTables(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo typeFilter, bool createIfNotFound);
        bool IsDefaultTagTable(Siemens.Automation.ObjectFrame.ICoreObject tagTable);
        /// <summary>The tag tables and the user's tags of the tag folder are copied to the target.</summary>
        void CopyTagTablesAndUserContent(Siemens.Automation.ObjectFrame.ICoreObject tagSystemFolder, Siemens.Automation.ObjectFrame.ICoreObject target);
    }
}
