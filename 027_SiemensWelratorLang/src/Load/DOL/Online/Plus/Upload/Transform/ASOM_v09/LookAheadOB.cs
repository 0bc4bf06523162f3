/*
 * Extends ASOM_v08.LookAheadOB with a new OB as Parent. Transformator registers it under key 8440.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class LookAheadOB : ASOM_v08.LookAheadOB
	{
		#region Constructors
		public LookAheadOB()
		{
			Parent = new OB();
		}// LookAheadOB
		#endregion
	}// class LookAheadOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
