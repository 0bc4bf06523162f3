/*
 * Reuses the v02 ControllerArea and chains it under a new v03 DataInterface, which in turn chains
 * to SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ControllerArea
	{
        public ControllerArea()
        {
            this.Parent = new DataInterface();
        }

    }
}
