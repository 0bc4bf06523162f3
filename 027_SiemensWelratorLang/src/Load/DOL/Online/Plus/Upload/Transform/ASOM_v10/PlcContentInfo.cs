/*
 * ASOM_v10 PlcContentInfo, derived from ASOM_v09 and parented by a new SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class PlcContentInfo : ASOM_v09.PlcContentInfo
    {
        public PlcContentInfo() {
            Parent = new SWObject(); }
    }
}
