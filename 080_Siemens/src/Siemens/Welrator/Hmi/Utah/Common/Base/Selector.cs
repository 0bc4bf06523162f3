using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Makes the member selectors of the usual queries (deleted objects left out).</summary>
	public static class Selector
	{
		public static MemberSelector Create()
		{
			return new MemberSelector() { ExcludeDeleted = true };
		}

		/// <summary>The objects the condition (query language) chooses; all where it is null.</summary>
		public static MemberSelector Create(string condition)
		{
			return Create((object)condition, null);
		}

		/// <summary>The objects a condition (query language, a string) or a filter chooses; all where it is null.</summary>
		public static MemberSelector Create(object conditionOrFilter, string sorter)
		{
			IMemberSelectorFilter filter = conditionOrFilter as IMemberSelectorFilter;
			if (filter == null && conditionOrFilter is string condition && condition.Length != 0)
			{
				filter = new StringFilter(condition);
			}
			return With(filter == null ? new ArrayList() : new ArrayList { filter }, sorter);
		}

		/// <summary>The objects of the type on the device.</summary>
		public static MemberSelector Create(IHmiObject device, Type hmiType)
		{
			return Create(null, device, hmiType, null);
		}

		/// <summary>The objects of the type on the device the condition chooses.</summary>
		public static MemberSelector Create(string condition, IHmiObject device, Type hmiType, string sorter)
		{
			ArrayList filters = new ArrayList();
			if (!string.IsNullOrEmpty(condition))
			{
				filters.Add(new StringFilter(condition));
			}
			if (device != null || hmiType != null)
			{
				filters.Add(new DeviceFilter(device, hmiType, null));
			}
			return With(filters, sorter);
		}

		/// <summary>The objects the condition chooses, with the internal, constant and deleted ones left out where asked.</summary>
		public static MemberSelector Create(bool excludeInternal, bool excludeConstant, bool excludeDeleted, string condition, string sorter)
		{
			return Create(excludeInternal, excludeConstant, excludeDeleted, condition, null, null, null, null, sorter);
		}

		/// <summary>
		/// The objects of the type (and name) on the device that the condition and each of the filters
		/// choose, with the internal, constant and deleted ones left out where asked.
		/// </summary>
		public static MemberSelector Create(bool excludeInternal, bool excludeConstant, bool excludeDeleted, string condition, IHmiObject device, Type hmiType, string name, IMemberSelectorFilter[] filters, string sorter)
		{
			ArrayList all = new ArrayList { new ExcludeFilter(excludeInternal, excludeConstant, excludeDeleted) };
			if (!string.IsNullOrEmpty(condition))
			{
				all.Add(new StringFilter(condition));
			}
			if (device != null || hmiType != null || name != null)
			{
				all.Add(new DeviceFilter(device, hmiType, name));
			}
			if (filters != null)
			{
				all.AddRange(filters);
			}
			MemberSelector selector = new MemberSelector(all) { ExcludeDeleted = excludeDeleted };
			selector.Sorter = sorter;
			return selector;
		}

		internal static MemberSelector With(IList filters, string sorter)
		{
			MemberSelector selector = new MemberSelector(filters) { ExcludeDeleted = true };
			selector.Sorter = sorter;
			return selector;
		}
	}

	/// <summary>Makes the member selectors of the children of a parent.</summary>
	public static class ParentSelector
	{
		public static MemberSelector Create(HmiObjectHandle parent)
		{
			return Create(parent, null);
		}

		public static MemberSelector Create(HmiObjectHandle parent, string sorter)
		{
			return Selector.With(new ArrayList { new ParentFilter(parent) }, sorter);
		}

		/// <summary>The children of the parent of the type on the device, chosen by the filter too (where one is given).</summary>
		public static MemberSelector Create(IMemberSelectorFilter filter, HmiObjectHandle parent, IHmiObject device, Type hmiType, string name, string sorter)
		{
			ArrayList filters = new ArrayList { new ParentFilter(parent) };
			if (filter != null)
			{
				filters.Add(filter);
			}
			if (device != null || hmiType != null)
			{
				filters.Add(new DeviceFilter(device, hmiType, name));
			}
			return Selector.With(filters, sorter);
		}
	}
}
