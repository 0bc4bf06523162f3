// Stands in for the host framework's tag service (the DLC Siemens.Automation.DomainServices.TagService) over the object
// frame's stand-in: a PLC tag is an object below its controller target (in a tag table) whose business logic under the
// service's id is a tag (BLTag). Tags are found by walking the objects below the object given, and created there; the
// retain memory sizes and load-relevant times are kept per controller target. The tag tables' own model (default tables,
// references, grid collections and filters) is the framework's: those members are not served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId(Id)]
    public sealed class TagService : ServiceDlc, ITagService
    {
        const string Id = "Siemens.Automation.DomainServices.TagService";

        readonly Dictionary<Tuple<ICoreObject, string>, int> m_RetainMemorySizes = new Dictionary<Tuple<ICoreObject, string>, int>();
        readonly Dictionary<Tuple<ICoreObject, string>, DateTime> m_LoadRelevantTimes = new Dictionary<Tuple<ICoreObject, string>, DateTime>();

        /// <summary>The tags below an object, of a type where one is given.</summary>
        static IEnumerable<IBLTag> Tags(ICoreObject parent, IObjectTypeInfo tagType)
        {
            if (parent == null)
            {
                yield break;
            }
            foreach (ICoreObject child in parent.GetLinkedObjects(CoreObject.Children).Cast<ICoreObject>())
            {
                if ((child as IBusinessLogicConnector)?.GetBusinessLogic(Id) is IBLTag tag && (tagType == null || child.GetObjectType().IsTypeOf(tagType)))
                {
                    yield return tag;
                }
                foreach (IBLTag below in Tags(child, tagType))
                {
                    yield return below;
                }
            }
        }

        static IEnumerable<IBLTag> Named(IEnumerable<IBLTag> tags, string tagName, bool ignoreCase) =>
            tags.Where(tag => string.Equals(tag.Name, tagName, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public List<IBLTag> FindControllerTargetTags(ICoreObject controllerTarget) => Tags(controllerTarget, null).ToList();

        public IList FindControllerTargetTags(ICoreObject controllerTarget, IObjectTypeInfo objectType) => Tags(controllerTarget, objectType).ToList();

        /// <summary>Tags made at run time are no objects of the start's model: dynamic or not, the tags are the same.</summary>
        public IList FindControllerTargetTags(ICoreObject parent, IObjectTypeInfo tagType, bool dynamic) => Tags(parent, tagType).ToList();

        public IBLTag FindControllerTargetTagByName(string tagName, ICoreObject controllerTarget) => Named(Tags(controllerTarget, null), tagName, false).FirstOrDefault();

        public IBLTag FindControllerTargetTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool ignoreCase) => Named(Tags(parent, tagType), tagName, ignoreCase).FirstOrDefault();

        public IList FindControllerTargetTagsByName(string tagName, ICoreObject parent) => Named(Tags(parent, null), tagName, false).ToList();

        public IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType) => Named(Tags(parent, tagType), tagName, false).ToList();

        public IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool dynamic, bool ignoreCase) => Named(Tags(parent, tagType), tagName, ignoreCase).ToList();

        /// <summary>The root tags are those of the tables below the object; the start's model links them by parent alone, whatever the relation.</summary>
        public IList FindRootTags(ICoreObject parent, IObjectTypeInfo tagType, string relation, bool dynamic) => Tags(parent, tagType).ToList();

        public IList FindRootTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool dynamic, bool ignoreCase) => Named(Tags(parent, tagType), tagName, ignoreCase).ToList();

        public IBLTag FindRootTagByName(string tagName, ICoreObject parent, string relation, bool ignoreCase) => Named(Tags(parent, null), tagName, ignoreCase).FirstOrDefault();

        public IBLTag FindRootTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool ignoreCase) => Named(Tags(parent, tagType), tagName, ignoreCase).FirstOrDefault();

        public IBLTag FindRootTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, RelationId relation, bool ignoreCase) => Named(Tags(parent, tagType), tagName, ignoreCase).FirstOrDefault();

        public IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType) => CreateRootTag(parent, tagType, null);

        /// <summary>A tag object of the type below the table, with the name, address and data type the initializer gives (by attribute name).</summary>
        public IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType, IDictionary<string, object> initializer)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            object Value(string name) => initializer != null && initializer.TryGetValue(name, out object value) ? value : null;
            ICoreObject coreObject = parent.Context.CreateObject(tagType.Id, parent, null);
            string tagName = Value("Name") as string ?? coreObject.GetName();
            var tag = new BLTag(tagName, Value("LogicalAddress") as string, new BLDataType(Value("DataTypeName") as string ?? string.Empty), 0, Accessiblity.None) { CoreObject = coreObject };
            ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Name = tagName;
            ((IBusinessLogicConnector)coreObject).SetBusinessLogic(Id, tag);
            return tag;
        }

        public int GetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange) => m_RetainMemorySizes.TryGetValue(Tuple.Create(controllerTarget, addressRange.ToString()), out int size) ? size : 0;

        public int GetRetainMemorySize(ICoreObject controllerTarget, WelratorAddressRange addressRange) => m_RetainMemorySizes.TryGetValue(Tuple.Create(controllerTarget, addressRange.ToString()), out int size) ? size : 0;

        public void SetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange, int value) => m_RetainMemorySizes[Tuple.Create(controllerTarget, addressRange.ToString())] = value;

        public DateTime GetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange) =>
            m_LoadRelevantTimes.TryGetValue(Tuple.Create(controllerTarget, addressRange.ToString()), out DateTime time) ? time : DateTime.MinValue;

        public void SetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange, DateTime value) => m_LoadRelevantTimes[Tuple.Create(controllerTarget, addressRange.ToString())] = value;

        public DateTime GetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget) =>
            m_LoadRelevantTimes.TryGetValue(Tuple.Create(controllerTarget, "Constants"), out DateTime time) ? time : DateTime.MinValue;

        public void SetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget, DateTime value) => m_LoadRelevantTimes[Tuple.Create(controllerTarget, "Constants")] = value;

        /// <summary>Events of the framework's grid collections, which the start does not make: nothing to hold back.</summary>
        public void SuspendCollectionEvents()
        {
        }

        public void ResumeCollectionEvents()
        {
        }

        public IList FindEamtzTagsByAddressRange(ICoreObject controller, SimaticAddressRange addressRange, bool includeStructured) => throw NotServed();

        public ICoreObject CreateTagsTRef(ICoreObject parent, IObjectTypeInfo tagType, string name, bool makeUnique) => throw NotServed();

        public void SetReferenceTagsRef(ICoreObject refTag, Func<ICoreObject> provideControllerTag) => throw NotServed();

        public IBLTag GetReferenceTagsRef(ICoreObject refTag) => throw NotServed();

        public IBLTag GetRelatedCoreTag(ICoreObject refTag) => throw NotServed();

        public IDomainGridObjectCollection CreateCollection(ICoreObjectCollection baseCollection) => throw NotServed();

        public IBrowsingFilter CreateTagSimpleFilter(string scope, string target, IObjectTypeInfo item, string attributeId, object attrValue, TagFilterSimpleOperator op, bool ignoreCase) => throw NotServed();

        public ICoreObjectCollection GetDefaultTagTables(ICoreObject parent, IObjectTypeInfo typeFilter, bool createIfNotFound) => throw NotServed();

        public bool IsDefaultTagTable(ICoreObject tagTable) => throw NotServed();

        public void CopyTagTablesAndUserContent(ICoreObject tagSystemFolder, ICoreObject target) => throw NotServed();

        static NotSupportedException NotServed() => new NotSupportedException("the tag tables' own model (default tables, references, grid collections) is the framework's, not the start's");
    }
}
