/*
 * Derives from the ASOM_v04 SWObject and only sets Parent to a new ASObjectES instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.SWObject
    {
        public SWObject()
        {
            Parent = new ASObjectES();
        }
    }
}
