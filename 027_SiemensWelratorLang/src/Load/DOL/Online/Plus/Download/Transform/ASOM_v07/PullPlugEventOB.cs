/*
 * The ASOM_v07 pull/plug event OB transformer keeps the ASOM_v06 behaviour. Its constructor
 * replaces the parent with this namespace's OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class PullPlugEventOB : ASOM_v06.PullPlugEventOB
    {
        public PullPlugEventOB()
        {
            Parent = new OB();
        }
    }
}
