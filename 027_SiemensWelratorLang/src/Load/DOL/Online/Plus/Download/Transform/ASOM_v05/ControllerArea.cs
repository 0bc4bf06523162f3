/*
 * Calls the ASOM_v04 base constructor with the area name, then sets Parent to a new DataInterface
 * from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.ControllerArea
    {
        public ControllerArea(string areaName) : base(areaName)
        {
            Parent = new DataInterface();
        }
    }
}
