/*
 * The ASOM_v07 programming error OB transformer reuses the ASOM_v06 behaviour and delegates to
 * this namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class ProgrammingErrorOB : ASOM_v06.ProgrammingErrorOB
    {
        public ProgrammingErrorOB()
        {
            Parent = new OB();
        }
    }
}
