/*
 * Reuses the ASOM_v04 TechnologyEventOB transformer and sets its Parent to a new OB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            this.Parent = new OB();
        }
    }
}
