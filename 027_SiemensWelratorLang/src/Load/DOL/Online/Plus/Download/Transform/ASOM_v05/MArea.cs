/*
 * Inherits the ASOM_v04 MArea and sets Parent to a ControllerArea named "MArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.MArea
    {
        public MArea()
        {
            Parent = new ControllerArea("MArea");
        }
    }
}
