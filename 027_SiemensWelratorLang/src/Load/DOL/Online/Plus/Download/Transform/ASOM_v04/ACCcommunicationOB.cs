/*
 * Reuses the ASOM_v03 ACCcommunicationOB unchanged, except that construction sets its Parent to a
 * new OB instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }
}
