/*
 * Derives from ASOM_v11.UpdateEventOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class UpdateEventOB : ASOM_v11.UpdateEventOB
    {
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }
}
