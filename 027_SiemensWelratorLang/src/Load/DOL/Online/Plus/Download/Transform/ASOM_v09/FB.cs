/*
 * Chains the v09 FB to FunctionalObjectWithDB, which leads on to FunctionalObject and Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class FB : ASOM_v08.FB
    {

        public FB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
