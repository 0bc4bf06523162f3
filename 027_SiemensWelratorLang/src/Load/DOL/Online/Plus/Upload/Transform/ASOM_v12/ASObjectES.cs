/*
 * Reuses the ASOM_v11 class unchanged except that Parent is a new v12 ASObjectSimple, whose own
 * Parent is null.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ASObjectES : ASOM_v11.ASObjectES
	{
		public ASObjectES()
		{
			// Replaces whatever Parent the base constructor set.
			this.Parent = new ASObjectSimple();
		}
	} // end ASObjectES
}
