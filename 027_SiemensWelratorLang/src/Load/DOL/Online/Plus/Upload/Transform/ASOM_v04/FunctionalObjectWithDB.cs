/*
 * Makes the v04 FunctionalObjectWithDB a subclass of the v03 one, with a v04 FunctionalObject as
 * Parent that is built fresh on each constructor call.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class FunctionalObjectWithDB : ASOM_v03.FunctionalObjectWithDB {
        public FunctionalObjectWithDB() {
            // That FunctionalObject in turn creates a new Block.
            Parent = new FunctionalObject();
        }
    }
}
