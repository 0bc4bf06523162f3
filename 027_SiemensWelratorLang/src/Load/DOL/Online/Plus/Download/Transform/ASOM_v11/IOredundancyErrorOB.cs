/*
 * Derives from ASOM_v10.IOredundancyErrorOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class IOredundancyErrorOB : ASOM_v10.IOredundancyErrorOB
    {
        public IOredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
