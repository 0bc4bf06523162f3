/*
 * Browsable wrapper for a watch table, built like the force-table wrapper but with watch-table
 * type info, a watch entry factory and the watch-table relation name.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

    internal sealed class BrowsableWatchTable : BrowsableVarTable
    {
        private const string c_RelationName = "PlcLanguages.VatService.Openness.WatchTableEntries";

        public BrowsableWatchTable(IVarTableInternal table) :
            base(new WatchTableTypeInfo(), table, new WatchTableEntryFactory(), c_RelationName)
        {
        }
    }
}
