/*
 * Gives the v04 FC a new v04 FunctionalObject as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class FC : ASOM_v03.FC {
        public FC() {
            Parent = new FunctionalObject();
        }
    }
}
