/*
 * Reuses the ASOM_v04 CPUredundancyErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
