/*
 * Derives the v09 ACCcommunicationOB from its ASOM_v08 counterpart and sets its Parent to a new
 * OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ACCcommunicationOB : ASOM_v08.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }
}
