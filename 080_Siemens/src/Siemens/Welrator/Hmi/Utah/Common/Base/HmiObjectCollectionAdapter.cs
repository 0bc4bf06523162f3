using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Loads the objects of a collection from its manager's data access: counts, indexes, ids,
	/// handles and objects chosen by a member selector. A flat adapter has no hierarchy; derived
	/// adapters (trees) add one.
	/// </summary>
	public partial class HmiObjectCollectionAdapter : IHmiObjectCollectionAdapter
	{
		public HmiObjectCollectionAdapter(IHmiObjectManagerDataAccess manager, IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
		{
			this.Manager = manager;
			this.EventFilter = eventFilter;
			this.MemberSelector = memberSelector;
		}

		public IHmiObjectManagerDataAccess Manager { get; }

		/// <summary>The collection model whose rows the adapter loads (set by the model made over it).</summary>
		public ICollectionModel Model { get; set; }

		public IHmiObjectCollectionEventFilter EventFilter { get; }

		public virtual IHmiObjectMemberSelector MemberSelector { get; set; }

		public virtual bool HasHierarchy
		{
			get { return false; }
		}

		public virtual int GetObjectCount(IHmiObjectMemberSelector memberSelector)
		{
			return this.Manager == null ? 0 : this.Manager.GetObjectCount(memberSelector);
		}

		public virtual int IndexOfObject(IHmiObjectMemberSelector memberSelector, Guid id)
		{
			return this.Manager == null ? -1 : this.Manager.IndexOfObject(memberSelector, id);
		}

		public virtual bool ContainsObject(IHmiObjectMemberSelector memberSelector, Guid id)
		{
			return this.IndexOfObject(memberSelector, id) >= 0;
		}

		/// <summary>Whether the id (e.g. a property or column) is named in the selector's filter.</summary>
		public virtual bool IsPartOfFilter(string id)
		{
			string filter = this.MemberSelector?.GetFilterAsString();
			return !string.IsNullOrEmpty(id) && filter != null && filter.IndexOf(id, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public virtual IList LoadIds(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache)
		{
			return this.Manager == null ? new ArrayList() : this.Manager.LoadIds(startIndex, count, memberSelector, true);
		}

		public virtual IList LoadHandles(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache)
		{
			ArrayList handles = new ArrayList();
			foreach (IHmiObject each in this.LoadObjects(startIndex, count, memberSelector, true, false, storeToResultsCache))
			{
				handles.Add(each.Handle);
			}
			return handles;
		}

		public virtual IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, bool loadChildren, bool storeToResultsCache)
		{
			return this.LoadObjects(startIndex, count, memberSelector, returnBase,
				loadChildren ? ContainerLoadOptions.LoadContainedChildren : ContainerLoadOptions.None, storeToResultsCache);
		}

		public virtual IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, ContainerLoadOptions loadOptions, bool storeToResultsCache)
		{
			if (this.Manager is HmiObjectManager objectManager)
			{
				return objectManager.GetObjects(memberSelector, null, startIndex, count, returnBase, loadOptions);
			}
			return this.Manager == null ? new ArrayList() : this.Manager.GetObjects(memberSelector, null, startIndex, count, true, true);
		}

		/// <summary>The parent of the object within the root; a flat adapter has none.</summary>
		public virtual object GetParent(HmiObjectHandle rootHandle, IHmiObject o)
		{
			return null;
		}

		public virtual int GetHierarchyLevel(HmiObjectHandle rootHandle, IHmiObject o)
		{
			return 0;
		}

		/// <summary>Drops what the adapter keeps of earlier loads; the flat adapter keeps nothing.</summary>
		public virtual void InvalidateCache()
		{
		}
	}
}
