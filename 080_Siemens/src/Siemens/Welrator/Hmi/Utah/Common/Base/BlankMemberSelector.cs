using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A member selector that chooses no object: the collections made with it are filled by hand.
	/// </summary>
	public class BlankMemberSelector : MemberSelector
	{
		public override bool MatchesFilter(IHmiObject hmiObject, IList theFilters)
		{
			return false;
		}
	}
}
