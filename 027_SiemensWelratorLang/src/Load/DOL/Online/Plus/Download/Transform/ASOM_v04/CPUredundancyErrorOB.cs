/*
 * Extends the v03 class of the same name and only replaces its Parent with a new v04 OB.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class CPUredundancyErrorOB : In.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
