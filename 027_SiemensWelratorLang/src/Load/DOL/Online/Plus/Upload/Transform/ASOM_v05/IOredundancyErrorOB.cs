/*
 * Reuses the ASOM_v04 IOredundancyErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class IOredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.IOredundancyErrorOB
    {
        public IOredundancyErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
