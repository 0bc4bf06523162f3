namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;

	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.DomainObject;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
	using Siemens.Welrator.Lang.Common.BlockInterface;
	using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
	using Siemens.Welrator.PlcLanguages.BlockInterface.Internal;
	using Siemens.Welrator.PlcLanguages.BlockInterface.Internal.Trace;
	using Siemens.Welrator.PlcLanguages.BlockInterface.MemberProvider;
	using Siemens.Welrator.Common.Toolbox;

	/// <summary>
	/// Provides IBrowsableCollection from a wrapped MSDMemberStructureData.IMemberContainer or
	/// MSDMemberStructureData.IMemberStructureData instance.
	/// </summary>
	public abstract class UnifiedBrowsableContainerBase
		: BrowsableCollectionBase, IBrowsableCollectionEvents
	{
		#region Event related fields

		private BrowsableCollectionChangedEventHandler m_CollectionChangedEventHandler;
		internal static readonly BrowsableCollectionChangedEventArgs EmptyEventArgs = new BrowsableCollectionChangedEventArgs();

		#endregion

		#region Private and internal members

		private bool _updateCollection;
		private bool _ignoreHmiReadonlyEvent;
		private bool _ignoreHmiVisibleEvent;

		#endregion //Private and internal members

		#region Implementation of BrowsableCollectionBase

		internal abstract override System.Collections.IEnumerator GetEnumerator();

		internal abstract override Siemens.Automation.Basics.Browsing.IBrowsable this[int index]
		{ get; }

		internal abstract override bool Contains(Siemens.Automation.Basics.Browsing.IBrowsable value);

		/// <summary>
		/// Returns the index of the passed browsable (or -1, if not found)
		/// </summary>
		internal abstract override int IndexOf(Siemens.Automation.Basics.Browsing.IBrowsable value);

		/// <summary>
		/// This method shall recalculate list of entries (memberList).
		/// </summary>
		/// <remarks>
		/// Refresh can be executed, when filter or the UDT content is changed.
		/// </remarks>
		internal abstract override void Refresh();

		internal abstract override int Count
		{ get; }

		#endregion

		#region Implementation of UnifiedBrowsableContainerBase class members

		/// <remarks>For internal use only</remarks>
		public System.Collections.IList RelationNames { get; set; }

		/// <summary>
		/// The upper structure definition that contains this sub member or null(if this instance
		/// represents a block)
		/// </summary>
		internal IMemberStructureDataBase Parent { get; private set; }

		internal IMemberStructureDataView View { get; }

		public bool FilterMatches(Automation.Basics.Browsing.IBrowsable browsable)
		{
			return Filter == null || Filter.MatchesFilter(browsable);
		}

		public abstract UnifiedBrowsable FindEntryByMemberId(
			MSDMemberId memberId, out int indexEntry);

		#endregion //Implementation of UnifiedBrowsableContainerBase class members

		#region Constructor
		///<summary>
		/// Creates a new empty member container for a parent member.
		///</summary>
		protected UnifiedBrowsableContainerBase(
			IMemberStructureDataBase parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}

			Parent = parent;
			View = Parent.UnifiedMemberView;
		}

		#endregion //Constructor

		#region Special IBrowsableCollection related members

		///<summary>
		/// Event Fired when IBrowsableCollection changes
		///</summary>
		public event BrowsableCollectionChangedEventHandler CollectionChangedEvent
		{
			// Subscriptions to the view are made only when the first handler is attached, so an
			// unobserved collection does not listen to member changes.
			add
			{
				if (m_CollectionChangedEventHandler == null)
				{
					RegisterEventing();
				}
				m_CollectionChangedEventHandler += value;
			}

			remove
			{
				m_CollectionChangedEventHandler -= value;
				// The view subscriptions are dropped once the last handler is removed; adding a
				// handler again subscribes once more.
				if (m_CollectionChangedEventHandler == null)
				{
					DeregisterEventing();
				}
			}
		}

		protected virtual void DeregisterEventing()
		{
			var view = View;

			if (view is null) return;

			view.Added -= OnMemberAdded;
			view.Changed -= OnMemberChanged;
			view.Deleted -= OnMemberDeleted;
			view.GlobalChange -= OnGlobalChange;
		}

		protected virtual void RegisterEventing()
		{
			var view = View;

			if (view is null) return;

			view.Added += OnMemberAdded;
			view.Changed += OnMemberChanged;
			view.Deleted += OnMemberDeleted;
			view.GlobalChange += OnGlobalChange;
		}

		private void OnMemberDeleted(object sender, UnifiedDeletedEventArgs e)
			=> HandleMemberDeleted(sender, e);

		private void OnMemberChanged(object sender, UnifiedChangedEventArgs e)
		{
			// After a type change the parent member object may have been replaced, so it is looked
			// up again by its id before the change is handled.
			if (e.Reason.HasFlag(ChangeReason.Type))
			{
				if (Parent is IMemberStructureData msdmParent)
				{
					var actualParent = View.Lookup(msdmParent.MemberId);
					Parent = actualParent;
				}
			}

			// The lookup can return null; in that case the change is not handled at all.
			if (Parent != null)
			{
				HandleMemberChanged(sender, e);
			}
		}

		private void OnGlobalChange(object sender, UnifiedChangedEventArgs e)
		{
			HandleGlobalChange(sender, e);
		}

		private void OnMemberAdded(object sender, UnifiedAddedEventArgs e)
		{
			HandleMemberAdded(e);
		}
		#endregion

		#region Collection changed handling

		internal void FireCollectionChangedEvent(BrowsableCollectionChangedEventArgs eventArgs)
			=> m_CollectionChangedEventHandler?.Invoke(this, eventArgs);

		protected virtual void HandleMemberDeleted(object sender, UnifiedDeletedEventArgs e)
		{
			// Refresh and notify only on the last event of a batch, so a multi-member delete
			// rebuilds the list once.
			if (e.IsLastEvent)
			{
				Refresh();
				FireCollectionChangedEvent(EmptyEventArgs);
			}
		}

		protected virtual void HandleMemberChanged(object sender, UnifiedChangedEventArgs e)
		{
			if (IsRelevantChange(e))
			{
				// Changes are collected across a batch in _updateCollection, and the refresh
				// happens once, on the last event.
				if ((e.Reason & ChangeReason.Type) == ChangeReason.Type)
				{
					_updateCollection = true;
				}
				else if ((e.Reason & ChangeReason.HmiAccessible) == ChangeReason.HmiAccessible)
				{
					// Setting HmiAccessible triggers one later HmiVisible and one later
					// HmiReadonly notification; these flags make each of those be skipped once.
					_ignoreHmiReadonlyEvent = true;
					_ignoreHmiVisibleEvent = true;
					var changedMemberOfParent = View.Lookup(e.MemberId);
					// An HmiAccessible change rebuilds the list only when the change is on this
					// container's own parent and that parent is an array or a struct.
					if (Parent.Equals(changedMemberOfParent) && (changedMemberOfParent.TypeData.IsArray || changedMemberOfParent.TypeData.IsAnyStruct))
					{
						_updateCollection = true;
					}
				}
				else
				{
					if (((e.Reason & ChangeReason.HmiVisible) == ChangeReason.HmiVisible) && _ignoreHmiVisibleEvent)
					{
						// We cache the HmiAccessible and set the Hmi flags (which notifies appropriately)
						// after the HmiAccessible changed. We don't want to handle the most recent
						// HmiAccessible notification, but subsequent.
						_ignoreHmiVisibleEvent = false;
						RefreshIfUpdatePending(e);
						return;
					}
					if (((e.Reason & ChangeReason.HmiReadonly) == ChangeReason.HmiReadonly) && _ignoreHmiReadonlyEvent)
					{
						// We cache the HmiAccessible and set the Hmi flags (which notifies appropriately)
						// after the HmiAccessible changed. We don't want to handle the most recent
						// HmiAccessible notification, but subsequent.
						_ignoreHmiReadonlyEvent = false;
						RefreshIfUpdatePending(e);
						return;
					}

					var changedMemberOfParent = View.Lookup(e.MemberId);
					if (Parent.Equals(changedMemberOfParent) && changedMemberOfParent.TypeData.IsArray)
					{
						_updateCollection = true;
					}
					if (((e.Reason & ChangeReason.HmiAccessible) == ChangeReason.HmiAccessible)
						|| ((e.Reason & ChangeReason.HmiVisible) == ChangeReason.HmiVisible)
						|| ((e.Reason & ChangeReason.HmiReadonly) == ChangeReason.HmiReadonly))
					{
						if (Parent.Equals(changedMemberOfParent) && changedMemberOfParent.TypeData.IsStructured)
						{
							_updateCollection = true;
						}
					}
				}
			}

			// The refresh flag is reset only after a refresh, so a relevant change from an earlier
			// event still counts when the batch's last event arrives.
			if (e.IsLastEvent && _updateCollection)
			{
				Refresh(); //Call BrowsableCollection.Refresh
				FireCollectionChangedEvent(EmptyEventArgs);
				_updateCollection = false;
			}
		}

		private static bool IsRelevantChange(UnifiedChangedEventArgs e)
		{
			// Undo notifications are handled even when they carry no change reason.
			return (e.Reason != ChangeReason.None) || e.IsFromUndo;
		}

		private void RefreshIfUpdatePending(UnifiedChangedEventArgs e)
		{
			if (e.IsLastEvent && _updateCollection)
			{
				Refresh(); //Call BrowsableCollection.Refresh
				FireCollectionChangedEvent(EmptyEventArgs);
				_updateCollection = false;
			}
		}

		protected virtual void HandleGlobalChange(object sender, UnifiedChangedEventArgs e)
		{
			Refresh(); //Call BrowsableCollection.Refresh
			FireCollectionChangedEvent(EmptyEventArgs);
		}

		protected virtual void HandleMemberAdded(UnifiedAddedEventArgs e)
		{
			if (e is null) throw new ArgumentNullException(nameof(e));

			if (e.IsLastEvent)
			{
				Refresh(); //Call BrowsableCollection.Refresh
				// Undo-driven additions send an empty event, with no position, because their
				// positions are not reported to listeners.
				if (e.IsFromUndo)
				{
					var arg = CreateEvent.UndoEvent();
					FireCollectionChangedEvent(arg);
				}
				else
				{
					var newMember = View?.Lookup(e.MemberId);
					if (newMember == null)
					{
						BrowsableCollectionChangedEventArgs arg = CreateEvent.ForAddedEventThatFailedLookup();
						FireCollectionChangedEvent(arg);
					}
					else
					{
						var browsable = UnifiedBrowsable.CreateBrowsableMember(newMember);
						// Listeners hear about an added member only when it passes the current
						// filter; the list itself has already been refreshed.
						if (FilterMatches(browsable))
						{
							BrowsableCollectionChangedEventArgs arg = CreateEvent.ForANewMember(
								createdMember: newMember,
								newPosition: e.Position);
							FireCollectionChangedEvent(arg);
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// False when there is no parent, when Children is null, or when it is empty.
		/// </summary>
		protected bool ParentHasChildren
			=> (Parent?.Children != null) && (Parent.Children.Count != 0);
	}

	internal static class CreateEvent
	{
		/// <summary>
		/// -1 marks an index that does not apply, such as the filter index of an insert or both
		/// indexes of a change.
		/// </summary>
		private const int UnspecifiedIndex = -1;

		/// <summary>
		/// Create empty BrowsableCollectionChangedEventArgs for an undo.
		/// </summary>
		/// <returns>
		/// Empty BrowsableCollectionChangedEventArgs
		/// </returns>
		public static BrowsableCollectionChangedEventArgs UndoEvent()
		{
			// The shared empty instance is returned, so listeners must not modify it.
			return UnifiedBrowsableContainerBase.EmptyEventArgs;
		}

		/// <summary>
		/// Create BrowsableCollectionChangedEventArgs with browsable and insertIndex.
		/// </summary>
		/// <param name="createdMember">
		/// The member that was added to the container to be used for building a browsable.
		/// </param>
		/// <param name="newPosition">
		/// New position of the added browsable within the collection changed event.
		/// </param>
		/// <returns>
		/// BrowsableCollectionChangedEventArgs with filterIndex = -1 and insertIndex = newPosition.
		/// </returns>
		public static BrowsableCollectionChangedEventArgs ForANewMember(
			IMemberStructureData createdMember,
			int newPosition)
		{
			return new BrowsableCollectionChangedEventArgs(
				new BrowsableCollectionEventArgs(
					browsable: UnifiedBrowsable.CreateBrowsableMember(createdMember),
					filterIndex: UnspecifiedIndex,
					insertIndex: newPosition));
		}

		/// <summary>
		/// Create empty BrowsableCollectionChangedEventArgs
		/// </summary>
		/// <returns>
		/// Empty BrowsableCollectionChangedEventArgs
		/// </returns>
		public static BrowsableCollectionChangedEventArgs ForAddedEventThatFailedLookup()
		{
			return UnifiedBrowsableContainerBase.EmptyEventArgs;
		}


		/// <summary>
		/// Create BrowsableCollectionChangedEventArgs with browsable and no filter-/insertIndex.
		/// </summary>
		/// <param name="changedMember">
		/// The member that was changed, to be used for building a browsable.
		/// </param>
		/// <returns>
		/// BrowsableCollectionChangedEventArgs with filterIndex = -1 and insertIndex = -1.
		/// </returns>
		public static BrowsableCollectionChangedEventArgs ForAChangedMember(
			IMemberStructureData changedMember)
		{
			return new BrowsableCollectionChangedEventArgs(
				new BrowsableCollectionEventArgs(
					browsable: UnifiedBrowsable.CreateBrowsableMember(changedMember),
					filterIndex: UnspecifiedIndex,
					insertIndex: UnspecifiedIndex));
		}

		/// <summary>
		/// Create BrowsableCollectionChangedEventArgs with browsable and filter-index.
		/// </summary>
		/// <param name="parentOfDeletedMember">
		/// The parent member of the member deleted.
		/// This parent can be used to build an browsable but the deleted member no longer exists.
		/// </param>
		/// <param name="oldPosition">
		/// The old position of the deleted member.
		/// </param>
		/// <returns>
		/// BrowsableCollectionChangedEventArgs with status deleted and filterIndex = deletePosition and insertIndex = -1.
		/// </returns>
		public static BrowsableCollectionChangedEventArgs ForADeletedMember(
			IMemberStructureData parentOfDeletedMember,
			int oldPosition)
		{
			return new BrowsableCollectionChangedEventArgs(
				new BrowsableCollectionEventArgs(
					browsable: UnifiedBrowsable.CreateBrowsableMember(parentOfDeletedMember),
					filterIndex: oldPosition,
					insertIndex: UnspecifiedIndex));
		}
	}
}
