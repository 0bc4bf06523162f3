/*
 * Extends ASOM_v07.MaxCycleTimeError by setting Parent to a fresh SWEventDefinition, replacing
 * whatever Parent the base constructor assigned first.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class MaxCycleTimeError : ASOM_v07.MaxCycleTimeError
	{
		#region Constructors
		public MaxCycleTimeError()
		{
			Parent = new SWEventDefinition();
		}// MaxCycleTimeError
		#endregion
	}// class MaxCycleTimeError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
