/*
 * Extends ASOM_v08.TechnologyEvent by giving each instance a fresh SWEventDefinition as Parent,
 * assigned after the base constructor.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TechnologyEvent : ASOM_v08.TechnologyEvent
	{
		#region Constructors
		public TechnologyEvent()
		{
			Parent = new SWEventDefinition();
		}// TechnologyEvent
		#endregion
	}// class TechnologyEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
