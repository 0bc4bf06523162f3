/*
 * Derives from ASOM_v10.DataInterface and sets Parent to a new SWObject; Block, DataType and
 * ControllerArea use it as their Parent.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class DataInterface : ASOM_v10.DataInterface
    {
        public DataInterface()
        {
            Parent = new SWObject();
        }
    }
}
