/*
 * v06 ProgramCycleOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class ProgramCycleOB : ASOM_v05.ProgramCycleOB
	{
		public ProgramCycleOB()
		{
			this.Parent = new OB();
		}
	}
}
