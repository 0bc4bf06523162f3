/*
 * Extends the v03 IArea and sets Parent to a v04 ControllerArea created with the area name
 * "IArea".
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class IArea : In.IArea
    {
        public IArea()
        {
            this.Parent = new ControllerArea("IArea");
        }
    }
}
