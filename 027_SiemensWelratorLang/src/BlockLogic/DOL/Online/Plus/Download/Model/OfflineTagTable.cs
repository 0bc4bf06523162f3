using S7Topo = Siemens.Welrator.Lang.Types.DOLExternal;
using TT = Siemens.Welrator.Lang.TagTableService;
using HwTransfer = Siemens.Welrator.Lang.Table.DOL.Online.Plus.Transfer;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// Offline wrapper for an offline tag table; it adds nothing to BaseTagTable.
    /// </summary>
    internal class OfflineTagTable : BaseTagTable
    {
        public OfflineTagTable(Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTable tagTable) : base(tagTable)
        {
        }
    }
}
