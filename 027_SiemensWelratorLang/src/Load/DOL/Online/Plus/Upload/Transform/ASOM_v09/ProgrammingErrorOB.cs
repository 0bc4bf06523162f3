/*
 * Extends ASOM_v08.ProgrammingErrorOB with a new OB as Parent. Transformator registers this class
 * under key 2648.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProgrammingErrorOB : ASOM_v08.ProgrammingErrorOB
	{
		#region Constructors
		public ProgrammingErrorOB()
		{
			Parent = new OB();
		}// ProgrammingErrorOB
		#endregion
	}// class ProgrammingErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
