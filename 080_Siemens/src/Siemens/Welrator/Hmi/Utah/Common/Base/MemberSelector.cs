using System;
using System.Collections;
using System.Globalization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A member selector: an object matches when it has the selected type and device, is not
	/// left out as internal, and every filter matches it. The filter string joins the filters'
	/// strings with AND; it is kept until the filters change.
	/// </summary>
	public class MemberSelector : IHmiObjectMemberSelector
	{
		protected IList filters;
		protected string filter;
		private string sorter;

		public MemberSelector()
			: this((IList)null, null, true)
		{
		}

		public MemberSelector(IMemberSelectorFilter filter)
			: this(filter, null)
		{
		}

		public MemberSelector(IMemberSelectorFilter filter, string sorter)
			: this(new IMemberSelectorFilter[] { filter }, sorter)
		{
		}

		public MemberSelector(IMemberSelectorFilter first, IMemberSelectorFilter second, string sorter)
			: this(new IMemberSelectorFilter[] { first, second }, sorter)
		{
		}

		public MemberSelector(IList filters)
			: this(filters, null, true)
		{
		}

		public MemberSelector(IList filters, string sorter)
			: this(filters, sorter, true)
		{
		}

		/// <param name="usingIn">Whether the filter string may use IN lists.</param>
		public MemberSelector(IList filters, string sorterString, bool usingIn)
		{
			this.filters = new ArrayList();
			if (filters != null)
			{
				foreach (IMemberSelectorFilter each in filters)
				{
					this.Attach(each);
				}
			}
			this.sorter = sorterString;
			this.UsingIn = usingIn;
		}

		/// <summary>A copy of the given selector with one more filter.</summary>
		public MemberSelector(IHmiObjectMemberSelector baseSelector, IMemberSelectorFilter filter)
			: this()
		{
			MemberSelector source = baseSelector as MemberSelector;
			if (source != null)
			{
				foreach (IMemberSelectorFilter existing in source.filters)
				{
					this.Attach((IMemberSelectorFilter)existing.Clone());
				}
				this.sorter = source.sorter;
				this.HmiType = source.HmiType;
				this.Device = source.Device;
				this.ExcludeDeleted = source.ExcludeDeleted;
				this.ExcludeInternal = source.ExcludeInternal;
				this.UsingIn = source.UsingIn;
			}
			this.Attach(filter);
		}

		/// <summary>A new selector without filters.</summary>
		public static MemberSelector Default { get { return new MemberSelector(); } }

		/// <summary>A new selector that leaves deleted objects out.</summary>
		public static MemberSelector NoDeleted { get { return new MemberSelector() { ExcludeDeleted = true }; } }

		public event MemberSelectorChangedEventHandler MemberSelectorChanged;

		public Type HmiType { get; set; }

		public IHmiObject Device { get; set; }

		public bool ExcludeDeleted { get; set; }

		public bool ExcludeInternal { get; set; }

		public bool UsingIn { get; set; }

		public string Sorter
		{
			get { return this.sorter; }
			set
			{
				this.sorter = value;
				this.OnChanged(MemberSelectorChangeFlags.Sorter);
			}
		}

		public string SorterString
		{
			get { return this.Sorter; }
			set { this.Sorter = value; }
		}

		/// <summary>The selector this one stands in as a filter (where it is one of another selector's filters).</summary>
		IHmiObjectMemberSelector IMemberSelectorFilter.MemberSelector
		{
			get { return this.parentSelector; }
			set { this.parentSelector = value; }
		}

		private IHmiObjectMemberSelector parentSelector;

		/// <summary>
		/// The whole filter as a string. Setting it replaces all filters by one string filter of
		/// the value (none for an empty value).
		/// </summary>
		public string FilterString
		{
			get { return this.GetFilterAsString(); }
			set
			{
				foreach (IMemberSelectorFilter each in this.filters)
				{
					each.MemberSelector = null;
				}
				this.filters.Clear();
				if (!string.IsNullOrEmpty(value))
				{
					this.Attach(new StringFilter(value));
				}
				this.OnChanged();
			}
		}

		public virtual void AddFilter(IMemberSelectorFilter filter)
		{
			if (this.Attach(filter))
			{
				this.OnChanged();
			}
		}

		public virtual void InsertFilter(int index, IMemberSelectorFilter filter)
		{
			if (filter != null)
			{
				this.filters.Insert(index, filter);
				filter.MemberSelector = this;
				this.OnChanged();
			}
		}

		public virtual void RemoveFilter(IMemberSelectorFilter filter)
		{
			if (this.filters.Contains(filter))
			{
				this.filters.Remove(filter);
				this.OnChanged();
			}
		}

		public virtual void RemoveFilterOfType(Type filterType)
		{
			bool removed = false;
			for (int i = this.filters.Count - 1; i >= 0; i--)
			{
				if (filterType.IsInstanceOfType(this.filters[i]))
				{
					this.filters.RemoveAt(i);
					removed = true;
				}
			}
			if (removed)
			{
				this.OnChanged();
			}
		}

		public IMemberSelectorFilter GetFilter(string filterTypeFullName)
		{
			foreach (IMemberSelectorFilter each in this.filters)
			{
				if (each.GetType().FullName == filterTypeFullName)
				{
					return each;
				}
			}
			return null;
		}

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return this.MatchesFilter(hmiObject, null);
		}

		/// <summary>Whether the object matches; the given filters stand in for the selector's own where set.</summary>
		public virtual bool MatchesFilter(IHmiObject hmiObject, IList theFilters)
		{
			if (hmiObject == null)
			{
				return false;
			}
			if (this.HmiType != null && !this.HmiType.IsAssignableFrom(hmiObject.HmiType ?? hmiObject.GetType()))
			{
				return false;
			}
			if (this.Device != null && !ReferenceEquals(this.Device, hmiObject.Device) && !Equals(this.Device.Id, hmiObject.Device?.Id))
			{
				return false;
			}
			if (this.ExcludeInternal && hmiObject.Internal)
			{
				return false;
			}
			foreach (IMemberSelectorFilter each in theFilters ?? this.filters)
			{
				if (!each.MatchesFilter(hmiObject))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The matching objects of the first index table, from the given start.</summary>
		public virtual ArrayList FilterObjects(IDictionary indexes, int startIndex, int count)
		{
			ArrayList result = new ArrayList();
			foreach (DictionaryEntry entry in indexes)
			{
				int seen = 0;
				foreach (object each in ((IDictionary)entry.Value).Values)
				{
					IHmiObject hmiObject = each as IHmiObject;
					if (hmiObject == null || !this.MatchesFilter(hmiObject, null))
					{
						continue;
					}
					if (seen++ >= startIndex && (count < 0 || result.Count < count))
					{
						result.Add(hmiObject);
					}
				}
				break;
			}
			return result;
		}

		public virtual string GetFilterAsString()
		{
			if (this.filter == null)
			{
				string joined = null;
				foreach (IMemberSelectorFilter each in this.filters)
				{
					string part = each.GetFilterAsString();
					if (!string.IsNullOrEmpty(part))
					{
						joined = MergeFilter(joined, "AND", part);
					}
				}
				this.filter = joined ?? string.Empty;
			}
			return this.filter;
		}

		/// <summary>Whether a change of the property can change which objects match.</summary>
		public virtual bool IsAffectedByChangeForFilter(string propertyName, bool isHandle)
		{
			return Mentions(this.GetFilterAsString(), propertyName, isHandle);
		}

		/// <summary>Whether a change of the property can change the order of the objects.</summary>
		public virtual bool IsAffectedByChangeForSorter(string propertyName, bool isHandle)
		{
			return Mentions(this.sorter, propertyName, isHandle);
		}

		/// <summary>
		/// A page of the objects sorted by the sorter ("Property [ASC|DESC], ..."; by name where there
		/// is none).
		/// </summary>
		protected IList SortObjects(IList hmiObjects, int startIndex, int count)
		{
			ArrayList sorted = new ArrayList(hmiObjects);
			string[] keys = string.IsNullOrEmpty(this.sorter) ? new string[] { "Name" } : this.sorter.Split(',');
			sorted.Sort(Comparer.Create(keys));
			int start = Math.Min(Math.Max(startIndex, 0), sorted.Count);
			return sorted.GetRange(start, count < 0 ? sorted.Count - start : Math.Min(count, sorted.Count - start));
		}

		private sealed class Comparer : IComparer
		{
			private string[] properties;
			private bool[] descending;

			public static Comparer Create(string[] keys)
			{
				Comparer comparer = new Comparer { properties = new string[keys.Length], descending = new bool[keys.Length] };
				for (int i = 0; i < keys.Length; i++)
				{
					string[] parts = keys[i].Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					comparer.properties[i] = parts.Length > 0 ? parts[0] : "Name";
					comparer.descending[i] = parts.Length > 1 && string.Equals(parts[1], "DESC", StringComparison.OrdinalIgnoreCase);
				}
				return comparer;
			}

			public int Compare(object x, object y)
			{
				for (int i = 0; i < this.properties.Length; i++)
				{
					int result = System.Collections.Comparer.Default.Compare(Value(x, this.properties[i]), Value(y, this.properties[i]));
					if (result != 0)
					{
						return this.descending[i] ? -result : result;
					}
				}
				return 0;
			}

			private static object Value(object hmiObject, string property)
			{
				System.ComponentModel.PropertyDescriptor descriptor = hmiObject == null ? null : System.ComponentModel.TypeDescriptor.GetProperties(hmiObject)[property];
				object value = descriptor?.GetValue(hmiObject);
				return value is IComparable ? value : value?.ToString();
			}
		}

		/// <summary>Joins two filter strings with the operator; either may be empty.</summary>
		protected static string MergeFilter(string left, string op, string right)
		{
			if (string.IsNullOrEmpty(left))
			{
				return right;
			}
			if (string.IsNullOrEmpty(right))
			{
				return left;
			}
			return "(" + left + ") " + op + " (" + right + ")";
		}

		public virtual object Clone()
		{
			ArrayList copies = new ArrayList();
			foreach (IMemberSelectorFilter each in this.filters)
			{
				copies.Add(each.Clone());
			}
			MemberSelector copy = new MemberSelector(copies, this.sorter, this.UsingIn);
			copy.HmiType = this.HmiType;
			copy.Device = this.Device;
			copy.ExcludeDeleted = this.ExcludeDeleted;
			copy.ExcludeInternal = this.ExcludeInternal;
			return copy;
		}

		private static bool Mentions(string text, string propertyName, bool isHandle)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(propertyName))
			{
				return false;
			}
			// A handle property is named in filters by its id, as "Property.Id".
			string name = isHandle ? propertyName + ".Id" : propertyName;
			return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, name, CompareOptions.IgnoreCase) >= 0;
		}

		private bool Attach(IMemberSelectorFilter filter)
		{
			if (filter == null)
			{
				return false;
			}
			this.filters.Add(filter);
			filter.MemberSelector = this;
			return true;
		}

		private void OnChanged(MemberSelectorChangeFlags flags = MemberSelectorChangeFlags.Filter)
		{
			this.filter = null;
			this.MemberSelectorChanged?.Invoke(this, new MemberSelectorChangedEventArgs(this, flags));
		}
	}
}
