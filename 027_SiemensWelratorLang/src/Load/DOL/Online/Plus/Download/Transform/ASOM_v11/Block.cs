/*
 * Derives from ASOM_v10.Block; the constructor sets Parent to a new DataInterface, which in turn
 * builds a SWObject as its Parent.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.Types.DataAccessImpls;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class Block : ASOM_v10.Block
    {
        public Block()
        {
            Parent = new DataInterface();
        }
    }
}
