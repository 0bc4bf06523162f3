/*
 * Inherits the v02 ProgramCycleOB unchanged apart from giving each instance a new v03 OB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ProgramCycleOB
	{
		public ProgramCycleOB()
		{
			this.Parent = new OB();
		}
	}
}
