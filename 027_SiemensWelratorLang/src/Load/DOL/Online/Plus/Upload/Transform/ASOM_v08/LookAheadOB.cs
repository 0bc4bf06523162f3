/*
 * Extends ASOM_v07.LookAheadOB with a new OB as Parent. Here that chains on through
 * FunctionalObjectWithDB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class LookAheadOB : ASOM_v07.LookAheadOB
	{
		#region Constructors
		public LookAheadOB()
		{
			Parent = new OB();
		}// LookAheadOB
		#endregion
	}// class LookAheadOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
