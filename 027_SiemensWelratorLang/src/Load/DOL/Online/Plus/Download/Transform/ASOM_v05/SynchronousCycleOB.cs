/*
 * Derives from the ASOM_v04 SynchronousCycleOB and only replaces Parent with this namespace's OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }
    }
}
