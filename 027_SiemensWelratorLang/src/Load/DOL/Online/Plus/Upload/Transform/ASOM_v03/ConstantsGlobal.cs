/*
 * Reuses the v02 ConstantsGlobal transformer and chains it under a freshly created v03 SWObject as
 * its parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ConstantsGlobal
	{
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }
	}
}
