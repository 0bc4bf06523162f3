/*
 * Chains the v09 DB to a new Block, which in turn chains to DataInterface.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class DB : ASOM_v08.DB
    {
        public DB()
        {
            this.Parent = new Block();
        }
    }
}
