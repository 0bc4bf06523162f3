/*
 * Derives from ASOM_v10.ASObjectSimple; its null Parent means constructing it builds no further
 * parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ASObjectSimple : ASOM_v10.ASObjectSimple
    {
        public ASObjectSimple()
        {
            Parent = null;
        }
    }
}
