/*
 * Reuses the ASOM_v04 IArea and sets Parent to a ControllerArea created with the area name
 * "IArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.IArea
    {
        public IArea()
        {
            Parent = new ControllerArea("IArea");
        }
    }
}
