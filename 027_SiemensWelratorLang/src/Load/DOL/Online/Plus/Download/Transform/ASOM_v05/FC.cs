/*
 * Reuses the ASOM_v04 FC and sets Parent to this namespace's FunctionalObject, which also writes
 * the encrypted long constants.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.FC
    {
        public FC()
        {
            Parent = new FunctionalObject();
        }
    }
}
