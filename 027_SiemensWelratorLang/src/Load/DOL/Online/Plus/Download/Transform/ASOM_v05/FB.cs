/*
 * Derives from the ASOM_v04 FB and sets Parent to this namespace's FunctionalObjectWithDB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.FB
    {
        public FB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
