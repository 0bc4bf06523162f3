/*
 * Reuses the ASOM_v04 OB and sets Parent to the FunctionalObjectWithDB declared in this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.OB
    {
        public OB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
