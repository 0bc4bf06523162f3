/*
 * Selects HMI objects whose underlying text or image range has the default range type. It offers
 * an in-memory test and an equivalent textual filter expression, and objects without such a range
 * never match.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;

	public class DefaultRangeValuesFilter : System.ICloneable, IMemberSelectorFilter
	{
		private IHmiObjectMemberSelector memberSelector;

		public DefaultRangeValuesFilter()
		{

		}
		#region ICloneable Members

		public object Clone()
		{
			DefaultRangeValuesFilter newDefaultRangeValuesFilter = 
				new DefaultRangeValuesFilter();
			
			return newDefaultRangeValuesFilter;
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
				if (textImage.RangeValue.RangeType == RangeTypeId.Default)
					return true;
			}
			return false;
		}

		public string GetFilterAsString()
		{
			// The enum is cast to byte so the expression carries the numeric type id, the same
			// value MatchesFilter compares against.
			return "RangeType = " + ((byte)RangeTypeId.Default).ToString();
		}
		#endregion //IMemberSelectorFilter Members
	}
}
