/*
 * Reuses the ASOM_v04 OB transformer and sets its Parent to a new FunctionalObjectWithDB when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.OB
    {
        public OB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
