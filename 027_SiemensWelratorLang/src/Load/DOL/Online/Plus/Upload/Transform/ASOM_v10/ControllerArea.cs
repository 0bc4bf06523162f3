/*
 * Derives the ASOM_v10 ControllerArea from the ASOM_v09 one. Parent becomes a new DataInterface,
 * the same parent type that Block uses, but each gets its own separate instance.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ControllerArea : ASOM_v09.ControllerArea
    {
        public ControllerArea() {
            Parent = new DataInterface(); }
    }
}
