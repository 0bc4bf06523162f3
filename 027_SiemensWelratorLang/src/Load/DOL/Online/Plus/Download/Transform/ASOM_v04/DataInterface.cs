/*
 * Extends the v03 data interface and chains it to the v04 SWObject, which adds the
 * sync-before-download timestamp step.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class DataInterface : In.DataInterface
    {
        public DataInterface()
        {
            this.Parent = new SWObject();
        }
    }
}
