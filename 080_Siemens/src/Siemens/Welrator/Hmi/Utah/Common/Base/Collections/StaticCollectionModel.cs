using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.Base.Collections
{
	/// <summary>
	/// A list of the objects of a manager that match a member selector, loaded once and kept up to
	/// date by the manager's events (created objects that match are added, deleted ones removed). A
	/// row can be expanded: a collection of child rows then follows it in the list (members holds
	/// where those child collections stand).
	/// </summary>
	public class StaticCollectionModel : ArrayList, ICollectionModel, IDisposable
	{
		protected readonly IHmiObjects manager;
		protected readonly HmiObjectCollectionAdapter adapter;
		protected readonly MemberList members;
		private readonly IHmiObjectMemberSelector memberSelector;
		private readonly List<string> connectedEvents = new List<string>();

		public StaticCollectionModel(IHmiObjectCollectionAdapter adapter, IHmiObjectMemberSelector memberSelector)
		{
			this.adapter = adapter as HmiObjectCollectionAdapter;
			if (this.adapter != null)
			{
				this.adapter.Model = this;
			}
			this.manager = this.adapter?.Manager as IHmiObjects;
			this.memberSelector = memberSelector;
			this.members = new MemberList(this);
			IList loaded = adapter?.LoadObjects(0, int.MaxValue, memberSelector, false, ContainerLoadOptions.None, false);
			this.AddLoaded(loaded);
		}

		public StaticCollectionModel(IHmiObjects manager, IHmiObjectMemberSelector memberSelector)
		{
			this.manager = manager;
			this.memberSelector = memberSelector;
			this.members = new MemberList(this);
			// Made on a manager (by a tag for its child tags), the model holds the objects its owner adds: deleted ones leave it.
			this.ConnectToEvent("ObjectDeleted");
		}

		/// <summary>Rows were added (index of the first, the collection they come from, how many).</summary>
		public event EventHandler<CollectionModelEventArgs> ObjectsAdded;

		/// <summary>A row gained or lost its child rows.</summary>
		public event EventHandler<CollectionModelEventArgs> HierarchyChanged;

		public IHmiObjects Manager
		{
			get { return this.manager; }
		}

		/// <summary>The adapter the rows are loaded through; null for a model filled from its manager.</summary>
		public HmiObjectCollectionAdapter Adapter
		{
			get { return this.adapter; }
		}

		/// <summary>Loads the rows again: through the adapter, else from the manager's collection of the selector.</summary>
		public virtual void Refresh()
		{
			for (int i = this.Count - 1; i >= 0; i--)
			{
				this.RemoveAt(i);
			}
			if (this.adapter != null)
			{
				this.AddLoaded(this.adapter.LoadObjects(0, int.MaxValue, this.memberSelector, false, ContainerLoadOptions.None, false));
				return;
			}
			IHmiObjectCollection collection = this.manager?.GetHmiObjectCollection(null, this.memberSelector);
			if (collection != null)
			{
				for (int i = 0; i < collection.Count; i++)
				{
					this.Add(collection[i]);
				}
			}
		}

		public IHmiObjectMemberSelector MemberSelector
		{
			get { return this.memberSelector; }
		}

		/// <summary>Follows the manager's event of the name (ObjectCreated, ObjectDeleted, ObjectChanged).</summary>
		public virtual void ConnectToEvent(string eventName)
		{
			if (this.connectedEvents.Contains(eventName) || !(this.manager is IHmiObjectEvents events))
			{
				return;
			}
			this.connectedEvents.Add(eventName);
			if (eventName == "ObjectCreated")
			{
				events.ObjectCreatedEvent += this.HandleObjectCreated;
			}
			else if (eventName == "ObjectDeleted")
			{
				events.ObjectDeletedEvent += this.HandleObjectDeleted;
			}
		}

		public virtual void DisconnectFromEvent(string eventName)
		{
			if (!this.connectedEvents.Remove(eventName) || !(this.manager is IHmiObjectEvents events))
			{
				return;
			}
			if (eventName == "ObjectCreated")
			{
				events.ObjectCreatedEvent -= this.HandleObjectCreated;
			}
			else if (eventName == "ObjectDeleted")
			{
				events.ObjectDeletedEvent -= this.HandleObjectDeleted;
			}
		}

		public override int Add(object value)
		{
			int index = base.Add(value);
			this.members.InsertSingle(index);
			return index;
		}

		public override void Insert(int index, object value)
		{
			base.Insert(index, value);
			this.members.InsertSingle(index);
		}

		public override void RemoveAt(int index)
		{
			base.RemoveAt(index);
			this.members.RemoveAt(index);
		}

		/// <summary>Expands every row that has child rows; the model here has none.</summary>
		public virtual void ExpandAllRows()
		{
		}

		/// <summary>Hides the child rows of the row; their number.</summary>
		public virtual int CollapseRow(IHmiObject o)
		{
			int count = this.members.ChildCount(this.IndexOf(o));
			this.RemoveCollection(o as IHmiBaseInfo);
			return count;
		}

		/// <summary>Shows the child rows of the row; their number (none here).</summary>
		public virtual int ExpandRow(IHmiObject o)
		{
			return 0;
		}

		/// <summary>Whether the row's child rows are shown.</summary>
		public bool HasChildCollection(IHmiObject o)
		{
			int index = this.IndexOf(o);
			return index >= 0 && this.members.ChildCount(index) > 0;
		}

		/// <summary>Shows the collection as the child rows of the row.</summary>
		protected void AddCollection(IHmiBaseInfo o, IHmiObjectCollection collection)
		{
			int index = this.IndexOf(o);
			if (index < 0 || collection == null || collection.Count == 0)
			{
				return;
			}
			Position position = this.members.GetPosition(index + 1);
			this.members.Insert(position, collection);
			this.OnObjectsAdded(index + 1, collection, collection.Count);
		}

		/// <summary>Takes the child rows of the row away.</summary>
		protected void RemoveCollection(IHmiBaseInfo o)
		{
			int index = this.IndexOf(o);
			if (index >= 0 && this.members.RemoveCollectionAfter(index))
			{
				this.OnHierarchyChanged(o as IHmiObject, index);
			}
		}

		/// <summary>The object of a row (rows hold objects or their handles).</summary>
		protected IHmiObject GetHmiObject(object row)
		{
			if (row is IHmiObject hmiObject)
			{
				return hmiObject;
			}
			return row is HmiObjectHandle handle && this.manager != null ? this.manager.GetHmiObject(handle.Id) : null;
		}

		protected void OnObjectsAdded(int index, IHmiObjectCollection collection, int count)
		{
			this.ObjectsAdded?.Invoke(this, new CollectionModelEventArgs(index, collection, count));
		}

		protected void OnHierarchyChanged(IHmiObject o, int index)
		{
			this.HierarchyChanged?.Invoke(this, new CollectionModelEventArgs(index, null, 0) { Object = o });
		}

		public void Dispose()
		{
			foreach (string eventName in this.connectedEvents.ToArray())
			{
				this.DisconnectFromEvent(eventName);
			}
		}

		private void AddLoaded(IList loaded)
		{
			foreach (object o in loaded ?? new ArrayList())
			{
				this.Add(o);
			}
		}

		private void HandleObjectCreated(object sender, HmiObjectEventArgs args)
		{
			if (args?.Object != null && this.IndexOf(args.Object) < 0
				&& (this.memberSelector == null || this.memberSelector.MatchesFilter(args.Object.BaseHmiObject)))
			{
				this.Add(args.Object);
			}
		}

		private void HandleObjectDeleted(object sender, HmiObjectEventArgs args)
		{
			int index = args?.Object != null ? this.IndexOf(args.Object) : -1;
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		/// <summary>A place in the list: its index, and the child collection it lies in (null for a row of the model itself).</summary>
		public class Position
		{
			public Position(int elementIndex, IHmiObjectCollection collection)
			{
				this.ElementIndex = elementIndex;
				this.Collection = collection;
			}

			public int ElementIndex { get; }

			public IHmiObjectCollection Collection { get; }
		}

		/// <summary>
		/// Where the child collections stand among the rows: a block per row of the model, or per
		/// child collection shown after a row.
		/// </summary>
		public class MemberList
		{
			private readonly StaticCollectionModel model;
			private readonly List<IHmiObjectCollection> blocks = new List<IHmiObjectCollection>();

			internal MemberList(StaticCollectionModel model)
			{
				this.model = model;
			}

			/// <summary>The number of rows (child rows included).</summary>
			public int Count
			{
				get { return this.model.Count; }
			}

			/// <summary>The place of the row; the end of the list for Count; null beyond.</summary>
			public Position GetPosition(int index)
			{
				if (index < 0 || index > this.Count)
				{
					return null;
				}
				int start = 0;
				foreach (IHmiObjectCollection block in this.blocks)
				{
					int length = block == null ? 1 : block.Count;
					if (index < start + length)
					{
						return new Position(index, block);
					}
					start += length;
				}
				return new Position(index, null);
			}

			public Position IncrementPosition(Position position)
			{
				return this.GetPosition(position.ElementIndex + 1);
			}

			public object GetMember(Position position)
			{
				return position != null && position.ElementIndex < this.Count ? this.model[position.ElementIndex] : null;
			}

			/// <summary>Puts the collection's rows in at the place.</summary>
			public void Insert(Position position, IHmiObjectCollection collection)
			{
				int index = position.ElementIndex;
				int block = this.BlockAt(index);
				for (int i = 0; i < collection.Count; i++)
				{
					this.model.InsertRaw(index + i, collection[i]);
				}
				this.blocks.Insert(block, collection);
			}

			/// <summary>The number of child rows shown after the row.</summary>
			public int ChildCount(int index)
			{
				Position next = this.GetPosition(index + 1);
				return next?.Collection != null && (this.GetPosition(index)?.Collection == null) ? next.Collection.Count : 0;
			}

			internal void InsertSingle(int index)
			{
				this.blocks.Insert(this.BlockAt(index), null);
			}

			internal void RemoveAt(int index)
			{
				int block = this.BlockAt(index);
				if (block < this.blocks.Count && this.blocks[block] == null)
				{
					this.blocks.RemoveAt(block);
				}
			}

			internal bool RemoveCollectionAfter(int index)
			{
				int count = this.ChildCount(index);
				if (count == 0)
				{
					return false;
				}
				int block = this.BlockAt(index + 1);
				this.blocks.RemoveAt(block);
				this.model.RemoveRangeRaw(index + 1, count);
				return true;
			}

			/// <summary>The block that starts at the row (or the end).</summary>
			private int BlockAt(int index)
			{
				int start = 0;
				for (int i = 0; i < this.blocks.Count; i++)
				{
					if (start >= index)
					{
						return i;
					}
					start += this.blocks[i] == null ? 1 : this.blocks[i].Count;
				}
				return this.blocks.Count;
			}
		}

		private void InsertRaw(int index, object value)
		{
			base.Insert(index, value);
		}

		private void RemoveRangeRaw(int index, int count)
		{
			base.RemoveRange(index, count);
		}
	}

	/// <summary>Rows added to, or the hierarchy changed in, a collection model.</summary>
	public class CollectionModelEventArgs : EventArgs
	{
		public CollectionModelEventArgs(int index, IHmiObjectCollection collection, int count)
		{
			this.Index = index;
			this.Collection = collection;
			this.Count = count;
		}

		public int Index { get; }

		public IHmiObjectCollection Collection { get; }

		public int Count { get; }

		public IHmiObject Object { get; set; }
	}
}
