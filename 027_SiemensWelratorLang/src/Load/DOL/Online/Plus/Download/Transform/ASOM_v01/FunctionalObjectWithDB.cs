/*
 * Declares a transformer with no override whose Parent is a new FunctionalObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class FunctionalObjectWithDB : Transformer<FunctionalObject>
    {
        public FunctionalObjectWithDB()
        {
            Parent = new FunctionalObject();
        }
    }
}
