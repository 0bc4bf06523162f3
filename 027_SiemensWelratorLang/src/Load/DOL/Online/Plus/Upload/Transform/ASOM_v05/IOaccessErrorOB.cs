/*
 * Reuses the ASOM_v04 IOaccessErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
