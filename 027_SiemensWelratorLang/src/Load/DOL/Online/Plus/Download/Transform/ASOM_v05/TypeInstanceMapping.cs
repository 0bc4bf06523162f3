/*
 * Carries the ASOM_v04 TypeInstanceMapping into ASOM_v05 unchanged, except that its constructor
 * sets Parent to a new SWObject instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }
    }
}
