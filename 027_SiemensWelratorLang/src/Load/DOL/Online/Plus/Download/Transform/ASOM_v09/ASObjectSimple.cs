/*
 * Sets Parent to null, so ASObjectSimple ends the chain of Parent links that several of these v09
 * types lead into.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ASObjectSimple : ASOM_v08.ASObjectSimple
    {
        public ASObjectSimple()
        {
            this.Parent = null;
        }
    }
}
