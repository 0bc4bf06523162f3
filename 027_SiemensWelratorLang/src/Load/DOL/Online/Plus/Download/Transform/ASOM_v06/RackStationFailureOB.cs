/*
 * v06 RackStationFailureOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class RackStationFailureOB : ASOM_v05.RackStationFailureOB
	{
		public RackStationFailureOB()
		{
			this.Parent = new OB();
		}
	}
}
