/*
 * Extends ASOM_v08.IOredundancyError with a fresh SWEventDefinition as Parent, assigned after the
 * base constructor and so taking precedence over it.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IOredundancyError : ASOM_v08.IOredundancyError
	{
		#region Constructors
		public IOredundancyError()
		{
			Parent = new SWEventDefinition();
		}// IOredundancyError
		#endregion
	}// class IOredundancyError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
