/*
 * Keeps the ASOM_v06 UpdateEventOB transform and only sets Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class UpdateEventOB : ASOM_v06.UpdateEventOB
    {
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }
}
