/*
 * Declares a transformer with no override whose Parent is a ControllerArea named "IArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class IArea : Transformer<ControllerArea>
    {
        public IArea()
        {
            Parent = new ControllerArea("IArea");
        }
    }
}
