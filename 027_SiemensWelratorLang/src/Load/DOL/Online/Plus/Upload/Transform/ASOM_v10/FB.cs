/*
 * ASOM_v10 FB, whose Parent is a new FunctionalObjectWithDB, as with OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class FB : ASOM_v09.FB
    {
        public FB() {
            Parent = new FunctionalObjectWithDB(); }
    }
}
