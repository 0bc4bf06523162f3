/*
 * Sets Parent to a new FunctionalObjectWithDB, so each OB builds its own parent object.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class OB : ASOM_v11.OB {
        public OB() {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
