/*
 * Derives from ASOM_v10.ControllerArea, passes the area name unchanged to the base constructor,
 * then sets Parent to a new DataInterface.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ControllerArea : ASOM_v10.ControllerArea
    {
        public ControllerArea(string areaName)
            : base(areaName)
        {
            Parent = new DataInterface();
        }
    }
}
