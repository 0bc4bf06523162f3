/*
 * Wraps an offline VelvoTroTagTable as a tag table description, with all behaviour taken from
 * BaseTagTable; OfflineModel builds one per lookup.
 */
using S7Topo = Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class OfflineTagTable : BaseTagTable
    {
        public OfflineTagTable(Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTable tagTable) : base(tagTable)
        {
        }
    }
}
