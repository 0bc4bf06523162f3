/*
 * Reuses the ASOM_v04 DB transformer and sets its Parent to a new Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.DB
    {
        public DB()
        {
            this.Parent = new Block();
        }
    }
}
