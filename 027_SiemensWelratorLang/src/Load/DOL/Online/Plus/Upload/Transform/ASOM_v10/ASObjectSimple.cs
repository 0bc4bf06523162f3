/*
 * Derives the ASOM_v10 ASObjectSimple from the ASOM_v09 one and sets Parent to null. ASOM_v10
 * Parent chains, such as DB, Block, DataInterface, SWObject, ASObjectES, end here.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ASObjectSimple : ASOM_v09.ASObjectSimple
    {
        public ASObjectSimple() {
            Parent = null; }
    }
}
