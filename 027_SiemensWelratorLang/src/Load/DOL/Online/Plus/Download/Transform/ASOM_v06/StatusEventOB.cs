/*
 * v06 StatusEventOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class StatusEventOB : ASOM_v05.StatusEventOB
	{
		public StatusEventOB()
		{
			this.Parent = new OB();
		}
	}
}
