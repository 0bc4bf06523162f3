/*
 * Reuses the ASOM_v04 PlcContentInfo transformer and sets its Parent to a new SWObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.PlcContentInfo
    {
        public PlcContentInfo()
        {
            this.Parent = new SWObject();
        }
    }
}
