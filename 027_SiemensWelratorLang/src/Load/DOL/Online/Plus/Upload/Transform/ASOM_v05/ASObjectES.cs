/*
 * Reuses the ASOM_v04 ASObjectES transformer and sets its Parent to a new ASObjectSimple when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ASObjectES
    {
        public ASObjectES()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
