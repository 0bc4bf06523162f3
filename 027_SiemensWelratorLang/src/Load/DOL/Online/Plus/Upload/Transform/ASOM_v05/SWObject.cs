/*
 * Reuses the ASOM_v04 SWObject transformer and sets its Parent to a new ASObjectES when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.SWObject
    {
        public SWObject()
        {
            this.Parent = new ASObjectES();
        }
    }
}
