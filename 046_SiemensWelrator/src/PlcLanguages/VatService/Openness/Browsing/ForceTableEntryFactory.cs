/*
 * Turns a force-table line into a browsable: comment lines become TableCommentEntry objects and
 * every other line a ForceTableEntry, both tied to the given parent table.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

    internal class ForceTableEntryFactory : ITableEntryFactory
    {
        public IBrowsable Create(Businesslogic.IVarLineInternal line, IOpnsBrowsableVarTable parent)
        {
            if (line.IsCommentLine)
            {
                return new TableCommentEntry(line, parent);
            }
            return new ForceTableEntry(line, parent);
        }
    }
}
