/*
 * Extends ASOM_v07.ACCcommunicationEvent by setting Parent to a new SWEventDefinition. The base
 * constructor runs first, so any Parent it assigned is replaced.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ACCcommunicationEvent : ASOM_v07.ACCcommunicationEvent
	{
		#region Constructors
		public ACCcommunicationEvent()
		{
			Parent = new SWEventDefinition();
		}// ACCcommunicationEvent
		#endregion
	}// class ACCcommunicationEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
