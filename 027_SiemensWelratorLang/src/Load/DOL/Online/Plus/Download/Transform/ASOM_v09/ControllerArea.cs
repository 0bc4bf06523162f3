/*
 * Forwards the area name to the ASOM_v08 constructor and then sets Parent to a new DataInterface;
 * IArea builds one named "IArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ControllerArea : ASOM_v08.ControllerArea
    {
        public ControllerArea(string areaName)
            : base(areaName)
        {
            this.Parent = new DataInterface();
        }
    }
}
