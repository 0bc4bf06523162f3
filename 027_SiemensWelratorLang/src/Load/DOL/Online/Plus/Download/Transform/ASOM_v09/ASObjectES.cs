/*
 * Derives the v09 ASObjectES from ASOM_v08 and sets its Parent to a new ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ASObjectES : ASOM_v08.ASObjectES
    {
        public ASObjectES()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
