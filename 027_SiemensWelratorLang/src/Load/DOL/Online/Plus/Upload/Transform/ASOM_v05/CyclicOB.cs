/*
 * Reuses the ASOM_v04 CyclicOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.CyclicOB
    {
        public CyclicOB()
        {
            this.Parent = new OB();
        }
    }
}
