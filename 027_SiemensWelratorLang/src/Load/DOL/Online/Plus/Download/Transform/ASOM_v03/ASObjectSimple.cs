/*
 * Extends the ASOM_v02 transformation of the same name but sets Parent to null, so this version
 * has no parent transformation.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class ASObjectSimple : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ASObjectSimple
    {
        public ASObjectSimple()
        {
            this.Parent = null;
        }
    }
}
