/*
 * The ASOM_v07 PLC content info transformer reuses the ASOM_v06 behaviour and is chained to this
 * namespace's SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class PlcContentInfo : ASOM_v06.PlcContentInfo
    {
        public PlcContentInfo()
        {
            Parent = new SWObject();
        }
    }
}
