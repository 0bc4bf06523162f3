/*
 * Extends the v03 class of the same name and sets Parent to the v04 FunctionalObject. FB and OB
 * both use this class as their parent.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class FunctionalObjectWithDB : In.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
