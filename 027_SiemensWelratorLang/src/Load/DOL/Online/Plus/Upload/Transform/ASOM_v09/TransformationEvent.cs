/*
 * Extends ASOM_v08.TransformationEvent with a new SWEventDefinition as Parent. Transformator
 * registers this class under key 8398.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TransformationEvent : ASOM_v08.TransformationEvent
	{
		#region Constructors
		public TransformationEvent()
		{
			Parent = new SWEventDefinition();
		}// TransformationEvent
		#endregion
	}// class TransformationEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
