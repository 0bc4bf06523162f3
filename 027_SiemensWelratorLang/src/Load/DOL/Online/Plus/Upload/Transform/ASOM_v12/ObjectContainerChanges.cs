/*
 * Keeps the ASOM_v11 class as is and sets Parent to the v12 ASObjectSimple, whose own Parent is
 * null.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ObjectContainerChanges : ASOM_v11.ObjectContainerChanges
	{
		public ObjectContainerChanges()
		{
			// Assigned after the base constructor runs, so it overrides any Parent set there.
			this.Parent = new ASObjectSimple();
		}
	} // end ObjectContainerChanges
}
