/*
 * Mirrors a source collection that raises INotifyCollectionChanged into the base browsable
 * collection and turns each source notification into one change event with per-item hints. Add and
 * Move rebuild the whole mirror with events suspended and report hints based on the source's
 * starting indices. Remove, Replace and Reset go through ProcessLists, which removes from the
 * highest index down, appends new items at the end and reports exactly those steps. The
 * subscription made in Init is dropped in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	public class NotifyableBrowsableCollection : Siemens.Automation.Basics.Browsing.BrowsableCollection
	{
		#region Fields

		private INotifyCollectionChanged m_NotificationSource;

		#endregion

		#region Constructors
		/// <summary>
		/// Init runs after the base constructor has taken the collection, and only then subscribes
		/// to its notifications.
		/// </summary>
		public NotifyableBrowsableCollection(ICollection collection, BrowsableCollectionBehavior behavior) : base(collection, behavior)
		{
			Init(collection);
		}

		public NotifyableBrowsableCollection(ICollection collection, IBrowsingSorter sorter, IBrowsingFilter filter, BrowsableCollectionBehavior behavior)
			: base(collection, sorter, filter, behavior)
		{
			Init(collection);
		}

		#endregion

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (m_NotificationSource != null)
			{
				m_NotificationSource.CollectionChanged -= NotificationSource_CollectionChanged;
				m_NotificationSource = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region self defined

		public void Invalidate()
		{
			this.ForceRebuildCollection();
		}

		private void Init(ICollection collection)
		{
			// The cast result is passed to ExceptionHelper.ThrowIfNull with a message for a
			// collection that raises no change notifications, before anything is subscribed.
			var tempNotificationSource = collection as INotifyCollectionChanged;
			ExceptionHelper.ThrowIfNull(tempNotificationSource, "collection is not INotifyCollectionChanged");

			this.m_NotificationSource = tempNotificationSource;

			this.m_NotificationSource.CollectionChanged += NotificationSource_CollectionChanged;
		}

		private void NotificationSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var oldIndex = e.OldStartingIndex;
			var newIndex = e.NewStartingIndex;

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					RebuildCollection();

					// The hints assume the new items are consecutive from NewStartingIndex: two
					// items added at starting index 4 are reported with new indices 4 and 5 and
					// old index -1.
					var hints = new PEList<BrowsableCollectionEventArgs>(e.NewItems.Count);
					for (var index = 0; index < e.NewItems.Count; index++)
					{
						hints.Add(new BrowsableCollectionEventArgs(e.NewItems[index] as IBrowsable, -1, newIndex));
						++newIndex;
					}

					this.InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(hints));
					break;

				case NotifyCollectionChangedAction.Remove:
					ProcessLists(e.OldItems.Count, e.OldItems.OfType<IBrowsable>(), Enumerable.Empty<IBrowsable>());
					break;

				case NotifyCollectionChangedAction.Move:
					var count = e.OldItems.Count;
					var rawHints = new PEList<BrowsableCollectionEventArgs>(count);

					RebuildCollection();

					for (var i = 0; i < count; i++)
					{
						// Old and new indices advance together, so a block of moved items keeps
						// its order in the hints.
						rawHints.Add(new BrowsableCollectionEventArgs(e.OldItems[i] as IBrowsable, oldIndex, newIndex));
						++oldIndex;
						++newIndex;
					}

					this.InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(rawHints));
					break;

				case NotifyCollectionChangedAction.Replace:
					ProcessLists(e.OldItems.Count + e.NewItems.Count, e.OldItems.OfType<IBrowsable>(), e.NewItems.OfType<IBrowsable>());
					break;

				case NotifyCollectionChangedAction.Reset:
					// Both differences are lazy and are first enumerated inside ProcessLists
					// before the mirror is modified, so they compare against the content as it was
					// before this reset.
					var alreadyIncludedObjects = this.OfType<IBrowsable>();
					var alreadyIncludedObjectsPlusNewObjectsCount = this.Count + ((ICollection)this.m_NotificationSource).Count;
					var objectsToAdd = ((ICollection)this.m_NotificationSource).OfType<IBrowsable>();
					ProcessLists(alreadyIncludedObjectsPlusNewObjectsCount, alreadyIncludedObjects.Except(objectsToAdd), objectsToAdd.Except(alreadyIncludedObjects));
					break;
			}
		}

		/// <summary>
		/// Suspending events keeps the per-item removes and adds silent, so the caller can raise
		/// one summarizing event.
		/// </summary>
		private void RebuildCollection()
		{
			this.SuspendEvents();

			this.ForceRebuildCollection();

			this.ResumeEvents();
		}

		private void ForceRebuildCollection()
		{
			// Removing from the end backwards keeps every remaining index valid; the items are
			// then re-added in source order.
			for (var index = Count - 1; index >= 0; index--)
			{
				RemoveAt(index);
			}

			for (var index = 0; index < ((ICollection)this.m_NotificationSource).Count; index++)
			{
				Add((IBrowsable)((IList)this.m_NotificationSource)[index]);
			}
		}

		private void ProcessLists(int listCount, IEnumerable<IBrowsable> removeList, IEnumerable<IBrowsable> addList)
		{
			var changedObjects = new PEList<BrowsableCollectionEventArgs>(listCount);
			int index;
			foreach (var obj in removeList)
			{
				index = IndexOf(obj);
				changedObjects.Add(new BrowsableCollectionEventArgs(obj, index, -1));
			}
			// Sorting by descending old index lets RemoveAt run from the highest position down, so
			// earlier removals never shift the positions of later ones.
			changedObjects.Sort((x, y) => y.OldIndex - x.OldIndex);

			// New items are appended after the items that remain: with Count 5 and two removals,
			// the additions get indices 3, 4 and so on.
			index = Count - changedObjects.Count;
			foreach (var obj in addList)
			{
				changedObjects.Add(new BrowsableCollectionEventArgs(obj, -1, index));
				++index;
			}

			this.SuspendEvents();
			foreach (var e in changedObjects)
			{
				if (e.OldIndex != -1)
				{
					RemoveAt(e.OldIndex);
				}
				if (e.NewIndex != -1)
				{
					this.Add(e.Object);
				}
			}
			this.ResumeEvents();

			this.InvokeCollectionChangedEvent(new BrowsableCollectionChangedEventArgs(changedObjects));
		}

		#endregion
	}
}
