/*
 * Derives the ASOM_v09 ASObjectES from the ASOM_v08 one. Its constructor runs after the base
 * constructor and overwrites Parent with a newly created ASObjectSimple.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ASObjectES : ASOM_v08.ASObjectES
    {
        public ASObjectES() {
            Parent = new ASObjectSimple(); }
    }
}
