/*
 * Subclasses the v03 ASObjectES for v04, and its constructor sets Parent to a new v04
 * ASObjectSimple.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ASObjectES : ASOM_v03.ASObjectES {
        public ASObjectES() {
            // ASObjectSimple sets its own Parent to null, which ends the chain.
            Parent = new ASObjectSimple();
        }
    }
}
