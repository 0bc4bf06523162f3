/*
 * Derives the ASOM_v10 ConstantsGlobal from the ASOM_v09 one. Parent becomes a new SWObject,
 * giving the chain SWObject, ASObjectES, ASObjectSimple, which ends with null.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ConstantsGlobal : ASOM_v09.ConstantsGlobal
    {
        public ConstantsGlobal() {
            Parent = new SWObject(); }
    }
}
