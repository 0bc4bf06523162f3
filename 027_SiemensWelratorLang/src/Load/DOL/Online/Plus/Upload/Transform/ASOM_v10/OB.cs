/*
 * ASOM_v10 OB; its Parent is a new FunctionalObjectWithDB, as for FB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class OB : ASOM_v09.OB
    {
        public OB() {
            Parent = new FunctionalObjectWithDB(); }
    }
}
