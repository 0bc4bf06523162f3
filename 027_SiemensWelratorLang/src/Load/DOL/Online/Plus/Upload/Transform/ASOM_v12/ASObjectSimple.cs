/*
 * Adds no behaviour to the ASOM_v11 class; its constructor clears Parent, which ends the chain
 * that ASObjectES, EventDefinition, ObjectContainerChanges and PlcProgramChange lead into.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ASObjectSimple : ASOM_v11.ASObjectSimple
	{
		public ASObjectSimple()
		{
			// Null overrides any Parent assigned by the base constructor.
			this.Parent = null;
		}
	} // end ASObjectSimple
}
