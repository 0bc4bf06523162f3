/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new OB as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class ACCcommunicationOB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            this.Parent = new OB();
        }
    }
}
