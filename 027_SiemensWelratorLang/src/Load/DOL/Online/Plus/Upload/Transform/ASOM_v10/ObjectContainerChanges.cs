/*
 * ASOM_v10 ObjectContainerChanges, derived from ASOM_v09; its Parent is directly a new
 * ASObjectSimple, a one-level chain.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ObjectContainerChanges : ASOM_v09.ObjectContainerChanges
    {
        public ObjectContainerChanges() {
            Parent = new ASObjectSimple(); }
    }
}
