/*
 * ASOM_v10 SWObject, derived from ASOM_v09; its Parent is a new ASObjectES.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class SWObject : ASOM_v09.SWObject
    {
        public SWObject() {
            Parent = new ASObjectES(); }
    }
}
