/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new ASObjectSimple as its
 * parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class ASObjectES : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ASObjectES
    {
        public ASObjectES()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
