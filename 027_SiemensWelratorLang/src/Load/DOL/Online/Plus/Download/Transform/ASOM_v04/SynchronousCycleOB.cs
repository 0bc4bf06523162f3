/*
 * Extends the v03 SynchronousCycleOB and sets Parent to a v04 OB, which chains on to
 * FunctionalObjectWithDB.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class SynchronousCycleOB : In.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            this.Parent = new OB();
        }
    }
}
