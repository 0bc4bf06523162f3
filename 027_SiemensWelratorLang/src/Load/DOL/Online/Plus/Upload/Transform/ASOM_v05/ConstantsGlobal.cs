/*
 * Reuses the ASOM_v04 ConstantsGlobal transformer and sets its Parent to a new SWObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }
    }
}
