/*
 * Reuses the ASOM_v04 DataInterface transformer and sets its Parent to a new SWObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.DataInterface
    {
        public DataInterface()
        {
            this.Parent = new SWObject();
        }
    }
}
