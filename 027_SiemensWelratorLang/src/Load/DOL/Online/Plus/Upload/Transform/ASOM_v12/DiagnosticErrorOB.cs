/*
 * Reuses the ASOM_v11 class and sets Parent to the v12 OB declared in this namespace.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class DiagnosticErrorOB : ASOM_v11.DiagnosticErrorOB
	{
		public DiagnosticErrorOB()
		{
			// Overwrites the base Parent; the OB builds its own chain through
			// FunctionalObjectWithDB.
			this.Parent = new OB();
		}
	} // end DiagnosticErrorOB
}
