/*
 * Reuses the v02 FunctionalObject transformer and chains it under a freshly created v03 Block as
 * its parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.FunctionalObject
	{
        public FunctionalObject()
        {
            this.Parent = new Block();
        }

    }
}
