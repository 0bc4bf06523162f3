/*
 * Derives the ASOM_v10 Block from the ASOM_v09 one. Parent becomes a new DataInterface, which
 * chains on to SWObject, ASObjectES and ASObjectSimple.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class Block : ASOM_v09.Block
    {
        public Block() {
            Parent = new DataInterface(); }
    }
}
