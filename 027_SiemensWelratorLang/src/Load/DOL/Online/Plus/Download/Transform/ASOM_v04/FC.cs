/*
 * Extends the v03 FC and sets Parent to the v04 FunctionalObject, whose own parent is Block.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class FC : In.FC
    {
        public FC()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
