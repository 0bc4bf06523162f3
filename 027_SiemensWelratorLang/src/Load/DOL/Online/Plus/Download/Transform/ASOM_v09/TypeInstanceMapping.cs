/*
 * Reuses the ASOM_v08 TypeInstanceMapping for ASOM_v09. After the base constructor runs, it points
 * Parent at a new SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }
    }
}
