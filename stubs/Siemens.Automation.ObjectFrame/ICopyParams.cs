// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICopyParams: what a copy of core objects
// takes - the objects to copy (each under the relation it is to hang by), where to, and how.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICopyParams
    {
        /// <summary>The object the copies are put under.</summary>
        ICoreObject Target { get; }

        /// <summary>The objects to copy, in the order they were added.</summary>
        IList<ICoreObject> CopyObjectList { get; }

        /// <summary>The kind of copy the copy hooks are told.</summary>
        Action Action { get; set; }

        /// <summary>Whether the copies keep the parent hierarchy of their sources below the target.</summary>
        bool ParentHierarchy { get; set; }

        /// <summary>Whether the objects' can-copy hooks are asked first.</summary>
        bool InvokeCanHooks { get; set; }

        /// <summary>Whether transient objects are copied too.</summary>
        bool CopyTransientObjects { get; set; }

        /// <summary>How the copy resolves name conflicts in the target; null where the copy gives none.</summary>
        CopyMoveConflictResolver ConflictResolver { get; set; }

        void Add(ICoreObject source);

        void Add(IEnumerable<ICoreObject> sources);

        void Add(ICoreObject source, RelationId relation);

        void Add(IEnumerable<ICoreObject> sources, RelationId relation);

        /// <summary>The relation the copy of the source hangs by; the parent relation where none was given.</summary>
        RelationId GetRelation(ICoreObject source);

        /// <summary>The sources whose copies the copied objects' references are to point at.</summary>
        void SetCopyLookupContainer(CoreCopyLookupContainer lookupContainer);

        CoreCopyLookupContainer CopyLookupContainer { get; }
    }
}
