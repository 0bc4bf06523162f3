/*
 * Extends ASOM_v07.IOaccessError by setting Parent to a new SWEventDefinition, replacing any
 * Parent chosen by the base constructor.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class IOaccessError : ASOM_v07.IOaccessError
	{
		#region Constructors
		public IOaccessError()
		{
			Parent = new SWEventDefinition();
		}// IOaccessError
		#endregion
	}// class IOaccessError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
