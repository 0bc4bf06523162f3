/*
 * Derives the v10 TypeInstanceMapping from its ASOM_v09 counterpart and sets its Parent to a new
 * SWObject instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    internal class TypeInstanceMapping : ASOM_v09.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            this.Parent = new SWObject();
        }
    }
}
