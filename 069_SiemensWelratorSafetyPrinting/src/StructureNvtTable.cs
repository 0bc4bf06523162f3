/*
 * Supplies the rows and columns for the NVT table printed as chapter "5a". It lists each user NVT
 * that the collector reports as used by the current F-CPU, with the type name in one column and
 * the namespace in another.
 */
using Siemens.Automation.ApplicationFramework;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    class StructureNvtTable : StructureTable<FailsafeNvtData>
    {
        protected override string TableId => "NvtTable";
        protected override string TableHeaderResourceId => Master.NvtTable_Header;
        protected override string TableNoElementsResourceId => Master.NvtTable_NoNvt;
        protected override string MinimumWidth => "36";
        protected override string ChapterNumber => "5a";

        protected override IEnumerable<TableColumnDescription> GetColumns()
        {
            return new []
                   {
                       new TableColumnDescription(Master.NvtTable_Name),
                       new TableColumnDescription(Master.NvtTable_Namespace)
                   };
        }

        protected override IEnumerable<FailsafeNvtData> GetElements()
        {
            // Only user NVTs in use by FCpu are returned, not every NVT that is defined.
            return ComponentProvider.PrintingNvtCollector.GetUsedUserNvts(FCpu);
        }

        protected override IEnumerable<string> GetColumnValues(FailsafeNvtData element)
        {
            return new[]
                   {
                       element.Type.Name,
                       GetPrintableNamespace(element.Type.Namespace)
                   };
        }

        /// <summary>
        /// A null or empty namespace is printed as "--" so that the cell is never blank.
        /// </summary>
        private string GetPrintableNamespace( string @namespace )
        {
            return string.IsNullOrEmpty(@namespace) ? 
                "--" : 
                @namespace;
        }
    }
}
