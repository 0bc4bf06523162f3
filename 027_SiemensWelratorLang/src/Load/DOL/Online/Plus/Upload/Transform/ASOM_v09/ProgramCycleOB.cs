/*
 * Extends ASOM_v08.ProgramCycleOB with a new OB as Parent. Transformator registers it under key
 * 2647.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProgramCycleOB : ASOM_v08.ProgramCycleOB
	{
		#region Constructors
		public ProgramCycleOB()
		{
			Parent = new OB();
		}// ProgramCycleOB
		#endregion
	}// class ProgramCycleOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
