/*
 * v06 ProgramCycle transform whose Parent is a v06 SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class ProgramCycle : ASOM_v05.ProgramCycle
	{
		public ProgramCycle()
		{
			this.Parent = new SWEventDefinition();
		}
	}
}
