/*
 * Derives from ASOM_v10.ConstantsGlobal; the constructor runs after the base one and overwrites
 * Parent with a new SWObject.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ConstantsGlobal : ASOM_v10.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            Parent = new SWObject();
        }
    }
}
