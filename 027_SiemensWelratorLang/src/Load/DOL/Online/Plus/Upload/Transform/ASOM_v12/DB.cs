/*
 * Keeps the ASOM_v11 DB transform and sets Parent to the v12 Block.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Model.InformationSheet;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class DB : ASOM_v11.DB
	{

		public DB()
		{
			// Construction builds the chain DB, Block, DataInterface, SWObject, one new object per
			// step, replacing any Parent from the base constructor.
			this.Parent = new Block();
		}
	} // end DB
}
