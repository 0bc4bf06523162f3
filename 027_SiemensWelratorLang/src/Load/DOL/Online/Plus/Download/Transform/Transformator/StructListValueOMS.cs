/*
 * Pairs a Value with the AID of its struct member; being a struct, it is copied on assignment.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
	internal struct StructListValueOMS
	{
		public Value memberValue;
		public uint memberAID;

		public StructListValueOMS(Value value, uint mAid)
		{
			memberValue = value;
			memberAID = mAid;
		}
	}
}
