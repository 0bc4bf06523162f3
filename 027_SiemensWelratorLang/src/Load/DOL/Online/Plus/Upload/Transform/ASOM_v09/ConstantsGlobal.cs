/*
 * Derives the ASOM_v09 ConstantsGlobal from the ASOM_v08 one. After the base constructor runs,
 * Parent is replaced by a new SWObject, which is the only change made here.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ConstantsGlobal : ASOM_v08.ConstantsGlobal
    {
        public ConstantsGlobal() {
            Parent = new SWObject(); }
    }
}
