/*
 * Browsable wrapper for a force table that hands the shared base force-table type info, a factory
 * that turns lines into force or comment entries, and its relation name.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

    internal sealed class BrowsableForceTable : BrowsableVarTable
    {
        private const string c_RelationName = "PlcLanguages.VatService.Openness.ForceTableEntries";

        public BrowsableForceTable(IVarTableInternal table) :
            base(new ForceTableTypeInfo(), table, new ForceTableEntryFactory(), c_RelationName)
        {
        }
    }
}
