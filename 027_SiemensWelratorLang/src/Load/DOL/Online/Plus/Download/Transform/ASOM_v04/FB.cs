/*
 * Extends the v03 FB and chains it to the v04 FunctionalObjectWithDB, then FunctionalObject, then
 * Block.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class FB : In.FB
    {
        public FB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
