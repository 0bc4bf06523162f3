/*
 * Reuses the ASOM_v04 ACCcommunicationOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            this.Parent = new OB();
        }
    }
}
