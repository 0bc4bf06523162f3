/*
 * Keeps the v02 MArea behaviour and gives each instance a new v03 ControllerArea as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.MArea
	{
        public MArea()
        {
            this.Parent = new ControllerArea();
        }
    }
}
