/*
 * Extends ASOM_v07.IOredundancyError by giving each instance a fresh SWEventDefinition as Parent,
 * assigned once the base constructor has completed.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class IOredundancyError : ASOM_v07.IOredundancyError
	{
		#region Constructors
		public IOredundancyError()
		{
			Parent = new SWEventDefinition();
		}// IOredundancyError
		#endregion
	}// class IOredundancyError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
