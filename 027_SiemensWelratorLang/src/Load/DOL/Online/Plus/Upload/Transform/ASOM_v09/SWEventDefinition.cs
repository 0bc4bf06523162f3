/*
 * Extends ASOM_v08.SWEventDefinition with a new EventDefinition as Parent. Transformator also
 * registers it directly under key 3744.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class SWEventDefinition : ASOM_v08.SWEventDefinition
	{
		#region Constructors
		public SWEventDefinition()
		{
			Parent = new EventDefinition();
		}// SWEventDefinition
		#endregion
	}// class SWEventDefinition
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
