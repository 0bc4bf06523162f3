/*
 * Keeps the ASOM_v11 OB transform and sets Parent to the v12 FunctionalObjectWithDB; CyclicOB,
 * DiagnosticErrorOB and the other OB-suffixed classes alongside it use this OB as their Parent.
 */
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class OB : ASOM_v11.OB
	{
		public OB()
		{
			// Replaces any Parent from the base constructor.
			this.Parent = new FunctionalObjectWithDB();
		}
	} // end OB
}
