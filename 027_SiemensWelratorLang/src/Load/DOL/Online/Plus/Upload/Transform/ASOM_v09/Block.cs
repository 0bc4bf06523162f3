/*
 * Derives the ASOM_v09 Block from the ASOM_v08 one. The constructor replaces whatever Parent the
 * base constructor set with a new DataInterface instance.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class Block : ASOM_v08.Block
    {
        public Block() {
            Parent = new DataInterface(); }
    }
}
