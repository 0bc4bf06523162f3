/*
 * Inherits the ASOM_v04 FunctionalObjectWithDB and sets Parent to this namespace's
 * FunctionalObject, which adds the long-constants step.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            Parent = new FunctionalObject();
        }
    }
}
