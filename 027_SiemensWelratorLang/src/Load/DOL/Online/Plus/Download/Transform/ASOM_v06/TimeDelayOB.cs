/*
 * v06 TimeDelayOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class TimeDelayOB : ASOM_v05.TimeDelayOB
	{
		public TimeDelayOB()
		{
			this.Parent = new OB();
		}
	}
}
