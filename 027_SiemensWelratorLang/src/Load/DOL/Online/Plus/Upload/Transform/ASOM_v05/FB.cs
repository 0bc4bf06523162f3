/*
 * Reuses the ASOM_v04 FB transformer and sets its Parent to a new FunctionalObjectWithDB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.FB
    {
        public FB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
