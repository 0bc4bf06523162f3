/*
 * Reuses the v02 DataInterface transformer with a new v03 SWObject as parent, which chains on to
 * ASObjectES.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.DataInterface
	{
        public DataInterface()
        {
            this.Parent = new SWObject();
        }

    }
}
