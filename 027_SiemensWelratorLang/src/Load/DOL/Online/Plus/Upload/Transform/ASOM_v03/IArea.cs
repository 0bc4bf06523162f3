/*
 * Keeps the v02 IArea behaviour and gives each instance a new v03 ControllerArea as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.IArea
	{
        public IArea()
        {
            this.Parent = new ControllerArea();
        }
    }
}
