/*
 * Keeps the ASOM_v03 Block behavior for ASOM_v04 and changes only construction, which sets Parent
 * to a new DataInterface instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03.Block
    {
        public Block()
        {
            Parent = new DataInterface();
        }
    }
}
