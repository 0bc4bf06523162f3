// Stand-in for the host framework: Siemens.Automation.ObjectFrame.CopyParams, what a copy of objects is asked to do:
// the parent the copies go under, the objects to copy (each under the relation of the parent it is to join) and the
// options of the copy.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public class CopyParams
    {
        private readonly List<KeyValuePair<ICoreObject, RelationId?>> m_Objects = new List<KeyValuePair<ICoreObject, RelationId?>>();

        public CopyParams(ICoreObject targetParent)
        {
            TargetParent = targetParent ?? throw new ArgumentNullException(nameof(targetParent));
        }

        public ICoreObject TargetParent { get; }

        /// <summary>Whether transient objects are copied too (else only persistent ones).</summary>
        public bool CopyTransientObjects { get; set; }

        /// <summary>Whether the copies keep the hierarchy of their parents.</summary>
        public bool ParentHierarchy { get; set; }

        /// <summary>Whether the copy and paste hooks of the objects are asked before the copy.</summary>
        public bool InvokeCanHooks { get; set; }

        /// <summary>The kind of operation the hooks are told of.</summary>
        public Meta.Action Action { get; set; } = Meta.Action.Copy;

        /// <summary>The objects to copy, in the order added, with the relation each joins the parent under (null: the default one).</summary>
        public IList<KeyValuePair<ICoreObject, RelationId?>> Objects => m_Objects;

        public void Add(ICoreObject objectToCopy)
        {
            m_Objects.Add(new KeyValuePair<ICoreObject, RelationId?>(objectToCopy ?? throw new ArgumentNullException(nameof(objectToCopy)), null));
        }

        public void Add(IEnumerable<ICoreObject> objectsToCopy, RelationId relation)
        {
            foreach (ICoreObject objectToCopy in objectsToCopy)
            {
                m_Objects.Add(new KeyValuePair<ICoreObject, RelationId?>(objectToCopy ?? throw new ArgumentNullException(nameof(objectsToCopy)), relation));
            }
        }
    }
}
