/*
 * Derives the v09 CPUredundancyErrorOB from its ASOM_v08 counterpart and sets its Parent to a new
 * OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class CPUredundancyErrorOB : ASOM_v08.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
