/*
 * Derives from ASOM_v10.ACCcommunicationOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ACCcommunicationOB : ASOM_v10.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }
}
