/*
 * Reuses the ASOM_v04 PeripheralAccessErrorOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
