/*
 * Extends ASOM_v07.IOaccessErrorOB with a new OB as Parent. That OB then links to
 * FunctionalObjectWithDB in this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class IOaccessErrorOB : ASOM_v07.IOaccessErrorOB
	{
		#region Constructors
		public IOaccessErrorOB()
		{
			Parent = new OB();
		}// IOaccessErrorOB
		#endregion
	}// class IOaccessErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
