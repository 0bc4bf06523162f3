/*
 * ASOM_v10 FunctionalObject; its constructor sets Parent to a new Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class FunctionalObject : ASOM_v09.FunctionalObject
    {
        public FunctionalObject() {
            Parent = new Block(); }
    }
}
