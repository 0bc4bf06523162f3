/*
 * Keeps the ASOM_v05 CyclicOB transform and only sets Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class CyclicOB : ASOM_v05.CyclicOB
    {
        public CyclicOB()
        {
            Parent = new OB();
        }
    }
}
