/*
 * Derives from ASOM_v10.IOaccessErrorOB and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class IOaccessErrorOB : ASOM_v10.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            Parent = new OB();
        }
    }
}
