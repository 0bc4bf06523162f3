/*
 * Derives the v09 CyclicOB from its ASOM_v08 counterpart and sets its Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class CyclicOB : ASOM_v08.CyclicOB
    {
        public CyclicOB()
        {
            Parent = new OB();
        }
    }
}
