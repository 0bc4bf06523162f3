/*
 * The ASOM_v07 MArea transformer keeps the ASOM_v06 behaviour and chains to a ControllerArea
 * parent named "MArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class MArea : ASOM_v06.MArea
    {
        public MArea()
        {
            Parent = new ControllerArea("MArea");
        }
    }
}
