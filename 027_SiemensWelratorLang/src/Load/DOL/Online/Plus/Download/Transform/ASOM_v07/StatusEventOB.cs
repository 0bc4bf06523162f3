/*
 * The ASOM_v07 status event OB transformer reuses the ASOM_v06 behaviour, with this namespace's OB
 * as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class StatusEventOB : ASOM_v06.StatusEventOB
    {
        public StatusEventOB()
        {
            Parent = new OB();
        }
    }
}
