/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new FunctionalObject as its
 * parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class FC : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.FC
    {
        public FC()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
