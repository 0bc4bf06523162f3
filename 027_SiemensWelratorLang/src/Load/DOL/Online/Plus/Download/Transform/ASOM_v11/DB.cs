/*
 * Derives from ASOM_v10.DB; Parent becomes a new Block, giving the chain Block, DataInterface,
 * SWObject.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class DB : ASOM_v10.DB
    {
        public DB()
        {
            Parent = new Block();
        }
    }
}
