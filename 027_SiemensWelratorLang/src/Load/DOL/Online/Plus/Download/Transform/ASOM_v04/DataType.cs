/*
 * Extends the v03 data type with a v04 DataInterface parent, giving the chain DataInterface, then
 * SWObject, then ASObjectES.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class DataType : In.DataType
    {
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
