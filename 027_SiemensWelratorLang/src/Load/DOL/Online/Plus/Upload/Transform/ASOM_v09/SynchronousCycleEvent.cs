/*
 * Extends ASOM_v08.SynchronousCycleEvent with a new SWEventDefinition as Parent. Transformator
 * registers this class under key 2081.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class SynchronousCycleEvent : ASOM_v08.SynchronousCycleEvent
	{
		#region Constructors
		public SynchronousCycleEvent()
		{
			Parent = new SWEventDefinition();
		}// SynchronousCycleEvent
		#endregion
	}// class SynchronousCycleEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
