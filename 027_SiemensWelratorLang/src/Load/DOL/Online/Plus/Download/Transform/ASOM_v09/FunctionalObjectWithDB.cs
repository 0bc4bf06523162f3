/*
 * Derives the v09 FunctionalObjectWithDB from ASOM_v08 and sets its Parent to a new
 * FunctionalObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class FunctionalObjectWithDB : ASOM_v08.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
