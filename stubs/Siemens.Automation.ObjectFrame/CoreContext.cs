// Stands in for the host framework's object frame: the core context service
// ("Siemens.Automation.ObjectFrame.CoreContext"). The objects it creates hold their attributes and links
// in memory; a child created with a ChildRelationId is linked from its parent through that relation.
// It gives each object an id, finds it by that id, and reports each change of its objects (created,
// deleted, attribute written, link added or removed) to its notification service as it is made.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class CoreContext : ICoreContext
    {
        readonly Dictionary<ObjectId, CoreObjectInMemory> m_Objects = new Dictionary<ObjectId, CoreObjectInMemory>();
        readonly Dictionary<ObjectId, CoreObjectInMemory> m_Deleted = new Dictionary<ObjectId, CoreObjectInMemory>();
        ulong m_LastId;
        // How deep operations that change several things (creating with a link, deleting) are nested.
        int m_Operations;

        internal NotificationService NotificationService { get; } = new NotificationService();

        public ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Operation(() => Link(Add(new CoreObjectInMemory(this, typeId, (createParams as CreateParams)?.Transient ?? false)), parent, createParams));
        }

        internal ICoreText CreateText(TypeId typeId, ICoreObject parent, ICreateParams createParams, ICoreObject category = null)
        {
            return Operation(() => Link(Add(new CoreTextInMemory(this, typeId, category)), parent, createParams));
        }

        public ICoreObject LookupInstance(ObjectId id)
        {
            return m_Objects.TryGetValue(id, out CoreObjectInMemory coreObject) ? coreObject : null;
        }

        public ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams)
        {
            return LookupInstance(id) ?? (loadParams?.ReturnDeletedObjects == true && m_Deleted.TryGetValue(id, out CoreObjectInMemory deleted) ? deleted : null);
        }

        internal void Delete(CoreObjectInMemory coreObject)
        {
            if (!m_Objects.Remove(coreObject.Id))
            {
                return;
            }
            m_Deleted[coreObject.Id] = coreObject;
            Operation(() =>
            {
                foreach (CoreObjectInMemory linking in m_Objects.Values.ToArray())
                {
                    linking.RemoveLinks(coreObject);
                }
                Changed(coreObject, ObjectChanges.Deleted());
                return coreObject;
            });
        }

        /// <summary>Reports a change of an object of this context (not of a transient one); outside an operation it is one.</summary>
        internal void Changed(CoreObjectInMemory coreObject, ObjectChanges changes)
        {
            if (!coreObject.IsTransient && (m_Objects.ContainsKey(coreObject.Id) || changes.IsDeleted))
            {
                Operation(() =>
                {
                    NotificationService.Raise(coreObject, changes);
                    return coreObject;
                });
            }
        }

        /// <summary>Runs an operation; when the outermost one is done, the updates it made are reported.</summary>
        T Operation<T>(Func<T> operation)
        {
            m_Operations++;
            try
            {
                return operation();
            }
            finally
            {
                if (--m_Operations == 0)
                {
                    NotificationService.DeliverUpdates();
                }
            }
        }

        T Add<T>(T coreObject) where T : CoreObjectInMemory
        {
            coreObject.Id = new ObjectId(++m_LastId);
            m_Objects.Add(coreObject.Id, coreObject);
            Changed(coreObject, ObjectChanges.Created());
            return coreObject;
        }

        static T Link<T>(T child, ICoreObject parent, ICreateParams createParams) where T : CoreObjectInMemory
        {
            RelationId? relation = (createParams as CreateParams)?.ChildRelationId;
            child.Parent = parent;
            if (parent != null && relation.HasValue)
            {
                ((CoreObjectInMemory)parent).AddLink(relation.Value, child);
            }
            return child;
        }
    }
}
