/*
 * ASOM_v10 FC; its Parent is a new FunctionalObject, skipping FunctionalObjectWithDB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class FC : ASOM_v09.FC
    {
        public FC() {
            Parent = new FunctionalObject(); }
    }
}
