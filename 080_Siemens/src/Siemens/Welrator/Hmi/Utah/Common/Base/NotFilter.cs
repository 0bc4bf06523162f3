/*
 * Negates one inner filter, both when testing objects and when rendering the condition text.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects its filter does not choose.</summary>
	public class NotFilter : IMemberSelectorFilter
	{
		public NotFilter(IMemberSelectorFilter filter)
		{
			this.Filter = filter;
		}

		public IMemberSelectorFilter Filter { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// A null object never matches, and a null inner filter lets every non-null object
			// through.
			return hmiObject != null && (this.Filter == null || !this.Filter.MatchesFilter(hmiObject));
		}

		public string GetFilterAsString()
		{
			return "NOT (" + (this.Filter?.GetFilterAsString() ?? string.Empty) + ")";
		}

		public object Clone()
		{
			// Clones the inner filter, and MemberSelector is not carried over to the copy.
			return new NotFilter((IMemberSelectorFilter)this.Filter?.Clone());
		}
	}
}
