/*
 * Derives from ASOM_v10.Documents; after the base constructor runs, Parent is replaced by a new
 * SWObject, as in ConstantsGlobal and DataInterface.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class Documents : ASOM_v10.Documents
    {
        public Documents()
        {
            Parent = new SWObject();
        }
    }
}
