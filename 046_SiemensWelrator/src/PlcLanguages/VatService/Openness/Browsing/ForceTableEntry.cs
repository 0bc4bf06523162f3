/*
 * Browsable entry for one force-table line, passing its owning table and the type name that
 * BrowsableBase.GetRelatedObjects answers with the object itself.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

    internal sealed class ForceTableEntry : TableEntryBase
    {
        public ForceTableEntry(IVarLineInternal line, IOpnsBrowsableVarTable parent) : base(new ForceTableEntryTypeInfo(), line, "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry", parent)
        {
        }
    }
}
