/*
 * Selects HMI objects whose underlying text or image range has any range type other than the two
 * no-range types. It offers an in-memory test and a matching textual filter expression.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;

	public class NonDefaultRangeValuesFilter : System.ICloneable, IMemberSelectorFilter
	{
		private IHmiObjectMemberSelector memberSelector;

		public NonDefaultRangeValuesFilter()
		{

		}
		#region ICloneable Members

		public object Clone()
		{
			NonDefaultRangeValuesFilter newNdefaultRangeValuesFilter = 
				new NonDefaultRangeValuesFilter();
			
			return newNdefaultRangeValuesFilter;
		}

		#endregion

		#region IMemberSelectorFilter Members

		public IHmiObjectMemberSelector MemberSelector
		{
			get{return memberSelector;}
			set{memberSelector = value;}
		}

		public bool MatchesFilter(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiObject)
		{
			IHmiTextImageRange textImage = hmiObject.BaseHmiObject as IHmiTextImageRange;

			if (textImage != null)
			{
				// Both checks are needed; dropping either one would let objects of that no-range
				// type match.
				if (   textImage.RangeValue.RangeType != RangeTypeId.NoRange
					&& textImage.RangeValue.RangeType != RangeTypeId.NoRangeTrackingPrimaryValue)
				{
					return true;
				}
			}
			return false;
		}

		public string GetFilterAsString()
		{
			// The two conditions are joined with AND and use numeric byte ids, so the expression
			// selects the same objects as MatchesFilter.
			return "RangeType <> " + ((byte)RangeTypeId.NoRange).ToString() +
				" AND RangeType <> " + ((byte)RangeTypeId.NoRangeTrackingPrimaryValue).ToString();
		}
		#endregion //IMemberSelectorFilter Members
	}
}
