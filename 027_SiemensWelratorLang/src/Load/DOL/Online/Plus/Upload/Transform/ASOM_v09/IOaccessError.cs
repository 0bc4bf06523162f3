/*
 * Extends ASOM_v08.IOaccessError by setting Parent to a new SWEventDefinition, which in this
 * namespace chains to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IOaccessError : ASOM_v08.IOaccessError
	{
		#region Constructors
		public IOaccessError()
		{
			Parent = new SWEventDefinition();
		}// IOaccessError
		#endregion
	}// class IOaccessError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
