/*
 * v06 IOredundancyErrorOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class IOredundancyErrorOB : ASOM_v05.IOredundancyErrorOB
	{
		public IOredundancyErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
