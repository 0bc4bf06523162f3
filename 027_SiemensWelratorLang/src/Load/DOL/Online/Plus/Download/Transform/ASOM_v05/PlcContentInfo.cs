/*
 * Reuses the ASOM_v04 PlcContentInfo and sets Parent to this namespace's SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.PlcContentInfo
    {
        public PlcContentInfo()
        {
            Parent = new SWObject();
        }
    }
}
