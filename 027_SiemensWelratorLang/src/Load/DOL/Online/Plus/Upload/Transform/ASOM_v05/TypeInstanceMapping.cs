/*
 * Reuses the ASOM_v04 TypeInstanceMapping transformer and sets its Parent to a new SWObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            this.Parent = new SWObject();
        }
    }
}
