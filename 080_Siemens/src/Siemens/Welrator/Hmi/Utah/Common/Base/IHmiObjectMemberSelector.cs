using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Selects the objects of a manager that a collection or query holds: a set of filters, the
	/// object type and device, whether deleted or internal objects are left out, and the sort
	/// order.
	/// </summary>
	public interface IHmiObjectMemberSelector : ICloneable, IMemberSelectorFilter
	{
		Type HmiType { get; set; }
		IHmiObject Device { get; set; }
		bool ExcludeDeleted { get; set; }
		bool ExcludeInternal { get; set; }
		string Sorter { get; set; }
		string SorterString { get; set; }
		/// <summary>The whole filter as a string; setting it replaces the filters by one string filter.</summary>
		string FilterString { get; set; }
		event MemberSelectorChangedEventHandler MemberSelectorChanged;
		void AddFilter(IMemberSelectorFilter filter);
		void RemoveFilter(IMemberSelectorFilter filter);
		void RemoveFilterOfType(Type filterType);
		IMemberSelectorFilter GetFilter(string filterTypeFullName);
		bool MatchesFilter(IHmiObject hmiObject);
		string GetFilterAsString();
	}
}
