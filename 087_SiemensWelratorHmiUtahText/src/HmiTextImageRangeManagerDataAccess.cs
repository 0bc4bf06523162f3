/*
 * Makes sure the member selector used for range data access includes a
 * NonDefaultRangeValuesFilter, and creates a selector with that filter when none is given.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class HmiTextImageRangeManagerDataAccess: HmiDataAccess
	{
		public HmiTextImageRangeManagerDataAccess(IHmiDataAccessController controller): base(controller)
		{
		}

		protected override void CheckMemberSelector(ref IHmiObjectMemberSelector memberSelector) 
		{ 
			if (memberSelector==null) 
			{
				memberSelector = new MemberSelector();
				memberSelector.AddFilter(new NonDefaultRangeValuesFilter());
			}
			else 
			{
				if (memberSelector.GetFilter(typeof (NonDefaultRangeValuesFilter).FullName) == null) 
				{
					// The filter is added to a clone, so the caller's original selector is not
					// changed. If the clone is not an IHmiObjectMemberSelector, the selector is
					// left without the filter.
					IHmiObjectMemberSelector tmpSelector = memberSelector.Clone() as IHmiObjectMemberSelector;
					if (tmpSelector != null)
					{
						tmpSelector.AddFilter(new NonDefaultRangeValuesFilter());
						memberSelector = tmpSelector;
					}
				}
			}
		}
	}
}
