/*
 * Keeps the v02 ProgramCycle behaviour and only sets a new v03 SWEventDefinition as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProgramCycle
	{
		public ProgramCycle()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
