/*
 * ASOM_v04 version that extends the ASOM_v03 transformation and only sets a new OB as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04 
{
    internal class UpdateEventOB : Load.DOL.Online.Plus.Download.Transform.ASOM_v03.UpdateEventOB
    {
        public UpdateEventOB()
        {
            this.Parent = new OB();
        }
    }
}
