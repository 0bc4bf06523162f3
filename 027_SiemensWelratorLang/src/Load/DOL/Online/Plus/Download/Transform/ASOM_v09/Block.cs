/*
 * Chains the v09 Block to a new DataInterface as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class Block : ASOM_v08.Block
    {
        public Block()
        {
            this.Parent = new DataInterface();
        }
    }
}
