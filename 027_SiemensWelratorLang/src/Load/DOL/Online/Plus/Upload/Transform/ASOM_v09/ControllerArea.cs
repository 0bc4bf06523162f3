/*
 * Derives the ASOM_v09 ControllerArea from the ASOM_v08 one. Its constructor changes only Parent,
 * setting it to a new DataInterface once the base constructor has finished.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ControllerArea : ASOM_v08.ControllerArea
    {
        public ControllerArea() {
            Parent = new DataInterface(); }
    }
}
