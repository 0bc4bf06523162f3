/*
 * Derives the v10 UpdateEventOB from its ASOM_v09 counterpart and sets its Parent to a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    internal class UpdateEventOB : ASOM_v09.UpdateEventOB
    {
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }
}
