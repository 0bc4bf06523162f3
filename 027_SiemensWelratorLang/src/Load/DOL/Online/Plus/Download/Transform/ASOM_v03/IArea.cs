/*
 * Extends the ASOM_v02 IArea transformation with a parent ControllerArea named "IArea", whose
 * SetValueInitialAsValueActual only returns success.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class IArea : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.IArea
    {
        public IArea()
        {
            this.Parent = new ControllerArea("IArea");
        }
    }
}
