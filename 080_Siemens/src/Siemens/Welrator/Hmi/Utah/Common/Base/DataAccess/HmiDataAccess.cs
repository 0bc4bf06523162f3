using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess
{
	/// <summary>
	/// Reads the objects of one manager through member selectors: how many match, where one
	/// stands, their ids and the objects. The answers are kept per selector until the caches are
	/// reset (the manager resets them when its objects change) or the selector changes.
	/// </summary>
	public partial class HmiDataAccess : IHmiObjectManagerDataAccess
	{
		private static readonly object AllObjects = new object();
		private readonly IHmiDataAccessController controller;
		private readonly Hashtable queryCache = new Hashtable();
		private readonly Hashtable countCache = new Hashtable();
		private readonly Hashtable indexCache = new Hashtable();
		private readonly Hashtable resultsCache = new Hashtable();
		private bool databaseAccessInitialized;

		public HmiDataAccess(IHmiDataAccessController controller)
		{
			this.controller = controller;
		}

		/// <summary>Lets the manager set up its database access, once.</summary>
		public void EnsureDatabaseAccessInitialized()
		{
			if (!this.databaseAccessInitialized)
			{
				this.databaseAccessInitialized = true;
				this.controller.InitializeDatabaseAccess();
			}
		}

		/// <summary>Lets a data access add the filters its manager's queries always carry.</summary>
		protected virtual void CheckMemberSelector(ref IHmiObjectMemberSelector memberSelector)
		{
		}

		public int GetObjectCount(IHmiObjectMemberSelector selector)
		{
			object key = this.KeyOf(selector);
			if (!this.countCache.ContainsKey(key))
			{
				this.countCache[key] = this.Select(selector).Count;
			}
			return (int)this.countCache[key];
		}

		public int IndexOfObject(IHmiObjectMemberSelector selector, Guid id)
		{
			object key = this.KeyOf(selector);
			Hashtable indices = this.indexCache[key] as Hashtable;
			if (indices == null)
			{
				indices = new Hashtable();
				IList selected = this.Select(selector);
				for (int i = 0; i < selected.Count; i++)
				{
					indices[((IHmiObject)selected[i]).Id] = i;
				}
				this.indexCache[key] = indices;
			}
			return indices.ContainsKey(id) ? (int)indices[id] : -1;
		}

		public IList LoadIds(int start, int count, IHmiObjectMemberSelector selector, bool sorted)
		{
			ArrayList ids = new ArrayList();
			foreach (IHmiObject each in Page(this.Select(selector), start, count))
			{
				ids.Add(each.Id);
			}
			return ids;
		}

		/// <summary>The objects of the ids (Guids or handles), or else those the selector chooses; a page of them.</summary>
		public IList GetObjects(IHmiObjectMemberSelector selector, IList ids, int start, int count, bool load, bool sorted)
		{
			IList source;
			if (ids != null)
			{
				source = this.ById(ids);
			}
			else
			{
				object key = this.KeyOf(selector);
				source = this.resultsCache[key] as IList;
				if (source == null)
				{
					source = ArrayList.ReadOnly(new ArrayList(this.Select(selector)));
					this.resultsCache[key] = source;
				}
			}
			return new ArrayList(Page(source, start, count));
		}

		/// <summary>
		/// Runs a stored procedure of the project database. The objects are held by the manager in
		/// memory, not in a database, so there is no procedure to run: null, no result.
		/// </summary>
		public IList ExecuteUserStoredProc(string procedureName, IDictionary parameters, bool useTransaction, bool returnIds)
		{
			return null;
		}

		/// <summary>Drops the kept answers of the selector (of every selector where it is null).</summary>
		public void ResetQueryCaches(IHmiObjectMemberSelector selector, bool queries, bool counts, bool indices, bool results)
		{
			Hashtable[] caches = { queries ? this.queryCache : null, counts ? this.countCache : null, indices ? this.indexCache : null, results ? this.resultsCache : null };
			foreach (Hashtable cache in caches)
			{
				if (cache == null)
				{
					continue;
				}
				if (selector == null)
				{
					cache.Clear();
				}
				else
				{
					cache.Remove(selector);
				}
			}
		}

		/// <summary>The objects the selector chooses, after the data access has checked it.</summary>
		private IList Select(IHmiObjectMemberSelector selector)
		{
			object key = this.KeyOf(selector);
			IList selected = this.queryCache[key] as IList;
			if (selected == null)
			{
				IHmiObjectMemberSelector checkedSelector = selector;
				this.CheckMemberSelector(ref checkedSelector);
				selected = ArrayList.ReadOnly(new ArrayList(this.controller.SelectObjects(checkedSelector)));
				this.queryCache[key] = selected;
			}
			return selected;
		}

		private object KeyOf(IHmiObjectMemberSelector selector)
		{
			if (selector == null)
			{
				return AllObjects;
			}
			if (!this.queryCache.ContainsKey(selector) && !this.countCache.ContainsKey(selector)
				&& !this.indexCache.ContainsKey(selector) && !this.resultsCache.ContainsKey(selector))
			{
				selector.MemberSelectorChanged -= this.OnSelectorChanged;
				selector.MemberSelectorChanged += this.OnSelectorChanged;
			}
			return selector;
		}

		private void OnSelectorChanged(object sender, MemberSelectorChangedEventArgs args)
		{
			IHmiObjectMemberSelector selector = sender as IHmiObjectMemberSelector;
			if (selector != null)
			{
				this.ResetQueryCaches(selector, true, true, true, true);
			}
		}

		private IList ById(IList ids)
		{
			Hashtable all = new Hashtable();
			foreach (IHmiObject each in this.controller.SelectObjects(null))
			{
				all[each.Id] = each;
			}
			ArrayList found = new ArrayList();
			foreach (object id in ids)
			{
				object hmiObject = all[id is HmiObjectHandle handle ? handle.Id : id];
				if (hmiObject != null)
				{
					found.Add(hmiObject);
				}
			}
			return found;
		}

		private static IList Page(IList list, int start, int count)
		{
			ArrayList page = new ArrayList();
			for (int i = Math.Max(0, start); i < list.Count && (count <= 0 || page.Count < count); i++)
			{
				page.Add(list[i]);
			}
			return page;
		}
	}
}
