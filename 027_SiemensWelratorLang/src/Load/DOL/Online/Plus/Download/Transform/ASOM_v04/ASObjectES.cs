/*
 * Reuses the ASOM_v03 ASObjectES for ASOM_v04; construction sets Parent to the ASOM_v04
 * ASObjectSimple, whose own Parent is null.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03.ASObjectES
    {
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }
    }
}
