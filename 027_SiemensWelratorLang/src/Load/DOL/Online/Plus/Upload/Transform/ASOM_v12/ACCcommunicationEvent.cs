/*
 * Keeps the ASOM_v11 behaviour of this event class and only swaps its Parent for a new
 * SWEventDefinition.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ACCcommunicationEvent : ASOM_v11.ACCcommunicationEvent
	{
		public ACCcommunicationEvent()
		{
			// The v11 base constructor runs first, so this overwrites any Parent it assigned.
			this.Parent = new SWEventDefinition();
		}
	} // end ACCcommunicationEvent
}
