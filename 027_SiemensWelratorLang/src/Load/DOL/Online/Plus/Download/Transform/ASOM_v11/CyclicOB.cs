/*
 * Derives from ASOM_v10.CyclicOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class CyclicOB : ASOM_v10.CyclicOB
    {
        public CyclicOB()
        {
            Parent = new OB();
        }
    }
}
