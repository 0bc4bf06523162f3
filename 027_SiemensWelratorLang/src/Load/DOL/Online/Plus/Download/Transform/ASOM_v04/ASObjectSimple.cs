/*
 * Derives from the ASOM_v03 ASObjectSimple and sets Parent to null on construction, so no further
 * parent follows it.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03.ASObjectSimple
    {
        public ASObjectSimple()
        {
            Parent = null;
        }
    }
}
