/*
 * Records a collection's changes and hands them on in batches. ConnectToEvent hooks named manager
 * events, or for ObjectMoved the collection's own position event, to Record handlers. These
 * handlers update the items and append the event arguments to one of three lists. The first record
 * after a flush posts a single flush to the synchronization context captured at the first connect.
 * FlushDelayedEvents empties the lists in the order added, removed, moved, each as one
 * RecordEventArgs. Without a captured context, records wait until FlushDelayedEvents is called
 * directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The delayed events of a collection (a non-dynamic one, whose views follow it by these): the
	/// manager's events connected by name (ObjectCreated, ObjectDeleted, ObjectRenamed; ObjectMoved
	/// follows the collection's own moves) bring matching objects in or take them out, and each is
	/// recorded. The records are sent together, oldest first, as FlushDelayedEvents is called, or
	/// once the thread that connected comes back to its message loop.
	/// </summary>
	public partial class HmiObjectCollection : IHmiObjectCollectionEvents2
	{
		/// <summary>
		/// Names already hooked: a repeated ConnectToEvent is ignored, and DisconnectFromEvent
		/// unhooks only names found here.
		/// </summary>
		private readonly List<string> connectedEvents = new List<string>();
		private readonly ArrayList delayedAdded = new ArrayList();
		private readonly ArrayList delayedRemoved = new ArrayList();
		private readonly ArrayList delayedPositionChanged = new ArrayList();
		private SynchronizationContext delayContext;
		/// <summary>
		/// Set while a posted flush is pending, so a burst of records posts only one; a direct
		/// flush clears it and turns the pending post into a no-op.
		/// </summary>
		private bool flushPosted;

		public event RecordDelayEventHandler DelayedObjectAddedEvent;
		public event RecordDelayEventHandler DelayedObjectRemovedEvent;
		public event RecordDelayEventHandler DelayedObjectPositionChangedEvent;
		public event RecordDelayEventHandler DelayedHierarchyChangedEvent;

		public void ConnectToEvent(string eventName)
		{
			IHmiObjectEvents events = this.dataAccess as IHmiObjectEvents;
			// Without manager events only ObjectMoved can be hooked, since it listens to this
			// collection itself.
			if (this.connectedEvents.Contains(eventName) || (events == null && eventName != "ObjectMoved"))
			{
				return;
			}
			this.connectedEvents.Add(eventName);
			// Keeps the first non-null context, so later connects from another thread do not
			// change where flushes are posted.
			this.delayContext = this.delayContext ?? SynchronizationContext.Current;
			switch (eventName)
			{
				case "ObjectCreated":
					events.ObjectCreatedEvent += this.RecordObjectCreated;
					break;
				case "ObjectDeleted":
					events.ObjectDeletedEvent += this.RecordObjectDeleted;
					break;
				case "ObjectRenamed":
					events.ObjectRenamedEvent += this.RecordObjectRenamed;
					break;
				case "ObjectMoved":
					this.ObjectPositionChangedEvent += this.RecordObjectMoved;
					break;
			}
		}

		public void DisconnectFromEvent(string eventName)
		{
			if (!this.connectedEvents.Remove(eventName))
			{
				return;
			}
			IHmiObjectEvents events = this.dataAccess as IHmiObjectEvents;
			switch (eventName)
			{
				case "ObjectCreated":
					events.ObjectCreatedEvent -= this.RecordObjectCreated;
					break;
				case "ObjectDeleted":
					events.ObjectDeletedEvent -= this.RecordObjectDeleted;
					break;
				case "ObjectRenamed":
					events.ObjectRenamedEvent -= this.RecordObjectRenamed;
					break;
				case "ObjectMoved":
					this.ObjectPositionChangedEvent -= this.RecordObjectMoved;
					break;
			}
		}

		/// <summary>Sends the recorded events now: the added, the removed, then the moved objects.</summary>
		public void FlushDelayedEvents()
		{
			this.flushPosted = false;
			Send(this.delayedAdded, this.DelayedObjectAddedEvent);
			Send(this.delayedRemoved, this.DelayedObjectRemovedEvent);
			Send(this.delayedPositionChanged, this.DelayedObjectPositionChangedEvent);
		}

		private void Send(ArrayList records, RecordDelayEventHandler handler)
		{
			if (records.Count == 0)
			{
				return;
			}
			// Copies and clears before invoking, so records made by a handler go into the next
			// batch rather than this one.
			ArrayList sent = new ArrayList(records);
			records.Clear();
			handler?.Invoke(this, new RecordEventArgs(sent));
		}

		private void Record(ArrayList records, HmiObjectEventArgs args)
		{
			records.Add(args);
			if (!this.flushPosted && this.delayContext != null)
			{
				this.flushPosted = true;
				this.delayContext.Post(state => { if (this.flushPosted) this.FlushDelayedEvents(); }, null);
			}
		}

		private void RecordObjectCreated(object sender, HmiObjectEventArgs args)
		{
			IHmiObject hmiObject = args.Object;
			if (this.Follows(EventTypes.ObjectCreated) && hmiObject != null && (this.memberSelector == null || this.memberSelector.MatchesFilter(hmiObject))
				&& this.IndexOf(hmiObject.Id, false) < 0)
			{
				// An object created before the first load is recorded but not stored, because the
				// first load clears the items and fills them from the data access.
				if (this.loaded)
				{
					this.items.Add(hmiObject);
				}
				this.Record(this.delayedAdded, args);
			}
		}

		private void RecordObjectDeleted(object sender, HmiObjectEventArgs args)
		{
			int index = args.Object == null || !this.Follows(EventTypes.ObjectDeleted) ? -1 : this.IndexOf(args.Object.Id, false);
			if (index >= 0)
			{
				this.items.RemoveAt(index);
				this.Record(this.delayedRemoved, args);
			}
		}

		private void RecordObjectRenamed(object sender, ObjectRenamedEventArgs args)
		{
			// Only objects already in the collection are recorded, and a rename is sent with the
			// moves.
			if (args.Object != null && this.IndexOf(args.Object.Id, false) >= 0)
			{
				this.Record(this.delayedPositionChanged, args);
			}
		}

		private void RecordObjectMoved(object sender, HmiObjectEventArgs args)
		{
			this.Record(this.delayedPositionChanged, args);
		}
	}
}
