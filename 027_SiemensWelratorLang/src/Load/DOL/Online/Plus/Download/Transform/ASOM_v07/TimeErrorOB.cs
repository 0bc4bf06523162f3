/*
 * The ASOM_v07 time error OB transformer reuses the ASOM_v06 behaviour and delegates to this
 * namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class TimeErrorOB : ASOM_v06.TimeErrorOB
    {
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }
}
