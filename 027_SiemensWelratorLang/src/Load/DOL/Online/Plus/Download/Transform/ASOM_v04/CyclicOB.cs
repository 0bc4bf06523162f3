/*
 * Extends the v03 class of the same name, replacing Parent with a v04 OB whose own parent is
 * FunctionalObjectWithDB.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class CyclicOB : In.CyclicOB
    {
        public CyclicOB()
        {
            this.Parent = new OB();
        }
    }
}
