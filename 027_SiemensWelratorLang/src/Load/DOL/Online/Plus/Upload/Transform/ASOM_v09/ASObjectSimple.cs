/*
 * Derives the ASOM_v09 ASObjectSimple from the ASOM_v08 one. Its constructor sets Parent to null,
 * so a Parent chain that reaches this type stops here.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ASObjectSimple : ASOM_v08.ASObjectSimple
    {
        public ASObjectSimple() {
            Parent = null; }
    }
}
