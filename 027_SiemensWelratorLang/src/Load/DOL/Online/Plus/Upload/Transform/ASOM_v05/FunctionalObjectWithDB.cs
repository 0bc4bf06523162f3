/*
 * Reuses the ASOM_v04 FunctionalObjectWithDB transformer and sets its Parent to a new
 * FunctionalObject when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
