/*
 * Reuses the ASOM_v04 UpdateEventOB for ASOM_v05, differing only in that construction sets Parent
 * to a new OB instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.UpdateEventOB
    {
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }
}
