/*
 * Declares a transformer with no override whose Parent is a new FunctionalObjectWithDB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class FB : Transformer<FunctionalObjectWithDB>
    {
        public FB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
