/*
 * Keeps the ASOM_v04 DB behaviour as it is and sets Parent to a new Block instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.DB
    {
        public DB()
        {
            Parent = new Block();
        }
    }
}
