/*
 * Extends ASOM_v08.MaxCycleTimeError by setting Parent to a fresh SWEventDefinition, replacing
 * whatever the base constructor assigned first.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class MaxCycleTimeError : ASOM_v08.MaxCycleTimeError
	{
		#region Constructors
		public MaxCycleTimeError()
		{
			Parent = new SWEventDefinition();
		}// MaxCycleTimeError
		#endregion
	}// class MaxCycleTimeError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
