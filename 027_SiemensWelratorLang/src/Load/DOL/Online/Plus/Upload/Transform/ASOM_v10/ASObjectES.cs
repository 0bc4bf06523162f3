/*
 * Derives the ASOM_v10 ASObjectES from the ASOM_v09 one. Parent becomes a new ASOM_v10
 * ASObjectSimple, whose own constructor sets its Parent to null.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ASObjectES : ASOM_v09.ASObjectES
    {
        public ASObjectES() {
            Parent = new ASObjectSimple(); }
    }
}
