/*
 * ASOM_v10 DB transformer, whose Parent is a new ASOM_v10 Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class DB : ASOM_v09.DB
    {
        public DB() {
            Parent = new Block(); }
    }
}
