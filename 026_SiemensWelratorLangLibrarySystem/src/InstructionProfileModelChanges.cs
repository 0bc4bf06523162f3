/*
 * Wraps a model change set, a core context and a notification id behind one interface. Changed
 * objects are listed for the stored notification id, per-object changes come straight from the
 * change set, and ids are resolved to live instances through the core context.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal class InstructionProfileModelChanges : IInstructionProfileModelChanges
    {
        readonly ICoreContext m_CoreContext;
        readonly IModelChanges m_ModelChanges;
        readonly NotificationId m_NotificationId;

        public InstructionProfileModelChanges(ICoreContext coreContext, IModelChanges modelChanges, NotificationId notificationId)
        {
            m_ModelChanges = modelChanges;
            m_CoreContext = coreContext;
            m_NotificationId = notificationId;
        }

        public IEnumerable<ObjectId> GetChangedObjects()
        {
            // Only changes recorded for the notification id given at construction are returned.
            return m_ModelChanges.GetChangedObjects(m_NotificationId);
        }

        public IObjectChanges GetObjectChanges(ObjectId objectId)
        {
            return m_ModelChanges.GetObjectChanges(objectId);
        }

        public ICoreObject LookupInstance(ObjectId objectId)
        {
            return m_CoreContext.LookupInstance(objectId);
        }
    }
}
