/*
 * The ASOM_v07 SWObject transformer reuses the ASOM_v06 behaviour with an ASObjectES parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class SWObject : ASOM_v06.SWObject
    {
        public SWObject()
        {
            Parent = new ASObjectES();
        }
    }
}
