/*
 * Keeps the v02 QArea behaviour and gives each instance a new v03 ControllerArea as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.QArea
	{
        public QArea()
        {
            this.Parent = new ControllerArea();
        }

    }
}
