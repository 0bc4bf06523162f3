/*
 * Extends ASOM_v08.IOaccessErrorOB with a new OB as Parent. Transformator registers it under key
 * 2642.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IOaccessErrorOB : ASOM_v08.IOaccessErrorOB
	{
		#region Constructors
		public IOaccessErrorOB()
		{
			Parent = new OB();
		}// IOaccessErrorOB
		#endregion
	}// class IOaccessErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
