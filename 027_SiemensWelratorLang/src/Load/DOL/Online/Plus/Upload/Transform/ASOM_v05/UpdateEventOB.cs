/*
 * Reuses the ASOM_v04 UpdateEventOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.UpdateEventOB
    {
        public UpdateEventOB()
        {
            this.Parent = new OB();
        }
    }
}
