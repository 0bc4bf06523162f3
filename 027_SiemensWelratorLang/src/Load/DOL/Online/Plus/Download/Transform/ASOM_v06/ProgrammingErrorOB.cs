/*
 * v06 ProgrammingErrorOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class ProgrammingErrorOB : ASOM_v05.ProgrammingErrorOB
	{
		public ProgrammingErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
