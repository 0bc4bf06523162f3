using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A filter of a member selector: whether an object matches, and the filter as text.
	/// </summary>
	public interface IMemberSelectorFilter : ICloneable
	{
		IHmiObjectMemberSelector MemberSelector { get; set; }
		bool MatchesFilter(IHmiObject hmiObject);
		string GetFilterAsString();
	}
}
