/*
 * Keeps the ASOM_v05 ACCcommunicationOB transform and only sets Parent to a new OB in the
 * constructor.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class ACCcommunicationOB : ASOM_v05.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }
}
