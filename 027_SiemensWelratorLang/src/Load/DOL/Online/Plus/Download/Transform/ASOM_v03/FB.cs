/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new FunctionalObjectWithDB
 * as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class FB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.FB
    {
        public FB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
