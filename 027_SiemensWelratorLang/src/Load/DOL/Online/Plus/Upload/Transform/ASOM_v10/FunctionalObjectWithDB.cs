/*
 * ASOM_v10 FunctionalObjectWithDB, the parent type of FB and OB, itself parented by
 * FunctionalObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class FunctionalObjectWithDB : ASOM_v09.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB() {
            Parent = new FunctionalObject(); }
    }
}
