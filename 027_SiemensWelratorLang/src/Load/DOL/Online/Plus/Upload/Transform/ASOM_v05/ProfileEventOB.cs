/*
 * Reuses the ASOM_v04 ProfileEventOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProfileEventOB
    {
        public ProfileEventOB()
        {
            this.Parent = new OB();
        }
    }
}
