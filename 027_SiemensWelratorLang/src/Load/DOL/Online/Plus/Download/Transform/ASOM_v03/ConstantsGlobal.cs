/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new SWObject as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class ConstantsGlobal : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }
    }
}
