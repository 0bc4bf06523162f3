/*
 * Reuses the ASOM_v04 DataInterface and sets Parent to the SWObject class declared in this same
 * namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.DataInterface
    {
        public DataInterface()
        {
            Parent = new SWObject();
        }
    }
}
