/*
 * Selects HMI objects by their Deleted, Destroyed and Prototype flags, which MatchesFilter takes
 * from the base object or the object itself and checks against States, inverted when Include is
 * false.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects in (include) or not in (exclude) one of the states.</summary>
	public class HmiObjectStateFilter : IMemberSelectorFilter
	{
		public HmiObjectStateFilter(HmiObjectStates states, bool include)
		{
			this.States = states;
			this.Include = include;
		}

		public HmiObjectStates States { get; }

		public bool Include { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// A null object never matches, even when excluding.
			if (hmiObject == null)
			{
				return false;
			}
			IHmiObjectState state = (hmiObject.BaseHmiObject ?? hmiObject) as IHmiObjectState;
			HmiObjectStates current = HmiObjectStates.None;
			if (state != null)
			{
				current |= state.Deleted ? HmiObjectStates.Deleted : HmiObjectStates.None;
				current |= state.Destroyed ? HmiObjectStates.Destroyed : HmiObjectStates.None;
				current |= state.Prototype ? HmiObjectStates.Prototype : HmiObjectStates.None;
			}
			// Any overlap counts: with States = DeletedAll (3), a deleted object gives 1 & 3 = 1,
			// so it matches when including and fails when excluding.
			bool inState = (current & this.States) != HmiObjectStates.None;
			return this.Include ? inState : !inState;
		}

		public string GetFilterAsString()
		{
			return "(State & " + (int)this.States + (this.Include ? ") <> 0" : ") = 0");
		}

		public object Clone()
		{
			return new HmiObjectStateFilter(this.States, this.Include);
		}
	}
}
