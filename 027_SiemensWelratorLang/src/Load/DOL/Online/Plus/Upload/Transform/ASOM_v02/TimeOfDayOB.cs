/*
 * Inherits ASOM_v01.TimeOfDayOB and adds no methods; its constructor only sets Parent to a new
 * ASOM_v02.OB once the base constructor has run.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class TimeOfDayOB : ASOM_v01.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new ASOM_v02.OB();
        }
    }
}
