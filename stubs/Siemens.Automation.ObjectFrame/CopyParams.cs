// Stands in for the host framework's Siemens.Automation.ObjectFrame class CopyParams: the objects to copy under a target,
// each with the relation its copy is to hang by, and the options of the copy.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Automation.ObjectFrame
{
    public class CopyParams : ICopyParams
    {
        private readonly List<ICoreObject> m_CopyObjects = new List<ICoreObject>();
        private readonly Dictionary<ICoreObject, RelationId> m_Relations = new Dictionary<ICoreObject, RelationId>();

        public CopyParams(ICoreObject target)
        {
            Target = target ?? throw new ArgumentNullException(nameof(target));
            Action = Action.Copy;
        }

        public ICoreObject Target { get; }

        public IList<ICoreObject> CopyObjectList => m_CopyObjects.AsReadOnly();

        public Action Action { get; set; }

        public bool ParentHierarchy { get; set; }

        public bool InvokeCanHooks { get; set; }

        public bool CopyTransientObjects { get; set; }

        public CopyMoveConflictResolver ConflictResolver { get; set; }

        public CoreCopyLookupContainer CopyLookupContainer { get; private set; }

        public void Add(ICoreObject source)
        {
            Add(source, CoreObject.Children);
        }

        public void Add(IEnumerable<ICoreObject> sources)
        {
            Add(sources, CoreObject.Children);
        }

        public void Add(ICoreObject source, RelationId relation)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (!m_Relations.ContainsKey(source))
            {
                m_CopyObjects.Add(source);
            }
            m_Relations[source] = relation;
        }

        public void Add(IEnumerable<ICoreObject> sources, RelationId relation)
        {
            if (sources == null)
            {
                throw new ArgumentNullException(nameof(sources));
            }
            foreach (ICoreObject source in sources)
            {
                Add(source, relation);
            }
        }

        public RelationId GetRelation(ICoreObject source)
        {
            RelationId relation;
            return source != null && m_Relations.TryGetValue(source, out relation) ? relation : CoreObject.Children;
        }

        public void SetCopyLookupContainer(CoreCopyLookupContainer lookupContainer)
        {
            CopyLookupContainer = lookupContainer;
        }
    }
}
