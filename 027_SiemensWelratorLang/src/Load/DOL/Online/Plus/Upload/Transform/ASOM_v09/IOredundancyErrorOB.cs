/*
 * Extends ASOM_v08.IOredundancyErrorOB with a new OB as Parent. Transformator registers it under
 * key 2643.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IOredundancyErrorOB : ASOM_v08.IOredundancyErrorOB
	{
		#region Constructors
		public IOredundancyErrorOB()
		{
			Parent = new OB();
		}// IOredundancyErrorOB
		#endregion
	}// class IOredundancyErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
