/*
 * Keeps the ASOM_v11 constants class as it is and sets Parent to a new SWObject.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OMSPlus.Utilities;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ConstantsGlobal : ASOM_v11.ConstantsGlobal
	{
		public ConstantsGlobal()
		{
			// Assigned after the base constructor runs, so this value wins over any Parent the
			// base set.
			this.Parent = new SWObject();
		}
	} // end ConstantsGlobal
}
