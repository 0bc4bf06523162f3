/*
 * Carries the changed object ids, the notification type and any per-object change details for one
 * change event. One constructor takes the ids from a change dictionary; the other takes bare ids
 * and leaves the details empty.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification
{
	public class ChangeOccuredEventArgs : EventArgs
	{
		public ChangeOccuredEventArgs(IDictionary<ObjectId, IObjectChanges> objectModelChanges, NotificationType notificationType = default(NotificationType))
		{
			if (objectModelChanges == null)
			{
				throw new ArgumentNullException("objectModelChanges");
			}

			// ToList copies the keys, so ObjectIds does not follow later edits to the dictionary,
			// which is kept by reference.
			ObjectIds = objectModelChanges.Keys.ToList();
			NotificationType = notificationType;
			ObjectChanges = objectModelChanges;
		}

        public ChangeOccuredEventArgs(IList<ObjectId> objectIds, NotificationType notificationType = default(NotificationType))
		{
			if (objectIds == null)
			{
				throw new ArgumentNullException("objectIds");
			}

			ObjectIds = objectIds;
			NotificationType = notificationType;
            // An empty dictionary keeps ObjectChanges non-null when only ids are known.
            ObjectChanges = new Dictionary<ObjectId, IObjectChanges>();
		}

		public IList<ObjectId> ObjectIds { get; }

		public Siemens.Automation.ObjectFrame.Notification.NotificationType NotificationType { get; }

		public IDictionary<ObjectId, IObjectChanges> ObjectChanges { get; }
	}
}
