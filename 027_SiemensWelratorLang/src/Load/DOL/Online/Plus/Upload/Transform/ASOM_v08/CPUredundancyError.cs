/*
 * Extends ASOM_v07.CPUredundancyError by giving each instance a new SWEventDefinition as Parent,
 * replacing whatever the base constructor set before it.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class CPUredundancyError : ASOM_v07.CPUredundancyError
	{
		#region Constructors
		public CPUredundancyError()
		{
			Parent = new SWEventDefinition();
		}// CPUredundancyError
		#endregion
	}// class CPUredundancyError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
