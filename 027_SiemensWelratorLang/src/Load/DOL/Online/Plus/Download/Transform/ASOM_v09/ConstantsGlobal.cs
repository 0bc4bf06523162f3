/*
 * Derives the v09 ConstantsGlobal from ASOM_v08, with a new SWObject as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ConstantsGlobal : ASOM_v08.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }
    }
}
