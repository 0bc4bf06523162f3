/*
 * Derives from ASOM_v10.CPUredundancyErrorOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class CPUredundancyErrorOB : ASOM_v10.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
