/*
 * Extends the v03 functional object and sets Parent to Block. Both FC and FunctionalObjectWithDB
 * chain to this class.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class FunctionalObject : In.FunctionalObject
    {
        public FunctionalObject()
        {
            this.Parent = new Block();
        }
    }
}
