/*
 * Extends the v03 MArea and sets Parent to a v04 ControllerArea named "MArea", whose transform can
 * add the download timestamp.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class MArea : In.MArea
    {
        public MArea()
        {
            this.Parent = new ControllerArea("MArea");
        }
    }
}
