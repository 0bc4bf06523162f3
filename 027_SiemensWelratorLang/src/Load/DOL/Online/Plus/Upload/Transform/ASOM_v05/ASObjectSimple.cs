/*
 * Reuses the ASOM_v04 ASObjectSimple transformer but sets Parent to null, so it has no parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ASObjectSimple
    {
        public ASObjectSimple()
        {
            this.Parent = null;
        }
    }
}
