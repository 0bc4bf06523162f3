/*
 * Derives from ASOM_v11.TypeInstanceMapping and sets Parent to a new SWObject after the base
 * constructor runs.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class TypeInstanceMapping : ASOM_v11.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }
    }
}
