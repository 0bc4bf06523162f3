/*
 * Keeps the ASOM_v11 class as is and sets Parent to the v12 FunctionalObject; FB and OB in this
 * namespace use it as their Parent.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Types.DOLExternal.NamedValueTypes;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class FunctionalObjectWithDB : ASOM_v11.FunctionalObjectWithDB
	{

		public FunctionalObjectWithDB()
		{
			// Any Parent set by the base constructor is replaced, and a new Block, DataInterface
			// and SWObject are created behind it.
			this.Parent = new FunctionalObject();
		}
	} // end FunctionalObjectWithDB
}
