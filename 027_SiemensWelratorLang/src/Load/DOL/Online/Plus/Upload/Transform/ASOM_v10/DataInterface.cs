/*
 * ASOM_v10 DataInterface; its constructor sets Parent to a new SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class DataInterface : ASOM_v09.DataInterface
    {
        public DataInterface() {
            Parent = new SWObject(); }
    }
}
