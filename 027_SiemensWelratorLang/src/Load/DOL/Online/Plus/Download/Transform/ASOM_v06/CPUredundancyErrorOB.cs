/*
 * Keeps the ASOM_v05 CPUredundancyErrorOB transform and only sets Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class CPUredundancyErrorOB : ASOM_v05.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
