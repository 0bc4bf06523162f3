/*
 * Derives from ASOM_v10.FunctionalObjectWithDB and sets Parent to a new FunctionalObject, so a new
 * FB builds FunctionalObjectWithDB, FunctionalObject, Block, DataInterface and SWObject in turn.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.Types.DataAccessImpls;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class FunctionalObjectWithDB : ASOM_v10.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            Parent = new FunctionalObject();
        }
    }
}
