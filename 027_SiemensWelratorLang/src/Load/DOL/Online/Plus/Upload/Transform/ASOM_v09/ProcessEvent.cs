/*
 * Extends ASOM_v08.ProcessEvent by giving each instance a fresh SWEventDefinition as Parent, which
 * chains on to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProcessEvent : ASOM_v08.ProcessEvent
	{
		#region Constructors
		public ProcessEvent()
		{
			Parent = new SWEventDefinition();
		}// ProcessEvent
		#endregion
	}// class ProcessEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
