/*
 * Derives from ASOM_v10.FunctionalObject and sets Parent to a new Block; FC and
 * FunctionalObjectWithDB use it as Parent, so both chains pass through Block and DataInterface.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.Types.DataAccessImpls;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class FunctionalObject : ASOM_v10.FunctionalObject
    {
        public FunctionalObject()
        {
            Parent = new Block();
        }
    }
}
