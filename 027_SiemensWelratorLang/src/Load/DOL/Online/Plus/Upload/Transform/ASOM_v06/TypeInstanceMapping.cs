/*
 * Reuses the ASOM_v05 TypeInstanceMapping transformer and sets its Parent to a new SWObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06
{
    internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            this.Parent = new SWObject();
        }
    }
}
