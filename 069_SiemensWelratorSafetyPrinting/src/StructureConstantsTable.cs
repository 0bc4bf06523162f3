/*
 * Describes the constants table chapter, numbered 5b, for the StructureTable base. It supplies the
 * table id, the header and empty-table resource texts, a minimum width, four columns, the
 * constants collected for this.FCpu, and the cell values of each constant.
 */
namespace Siemens.Welrator.Safety.Printing {
    using Siemens.Welrator.Safety.Printing.Resources;
    using System.Collections.Generic;

    internal class StructureConstantsTable : StructureTable<ConstantData> {

        #region FIELDS
        #endregion

        #region CONSTRUCTORS
        #endregion

        #region PROPERTIES

        protected override string TableId {
            get {
                return "ConstantsTable";
            }
        }

        protected override string TableHeaderResourceId {
            get {
                return Master.ConstantsTable_Header;
            }
        }

        protected override string TableNoElementsResourceId {
            get {
                return Master.ConstantsTable_NoConstants;
            }
        }

        protected override string MinimumWidth {
            get {
                return "20";
            }
        }

        protected override string ChapterNumber {
            get {
                return "5b";
            }
        }
        #endregion

        #region METHODS

        /// <summary>
        /// The column order is Name, Datatype, Value, TagTable, and GetColumnValues must return its
        /// four strings in that same order.
        /// </summary>
        protected override IEnumerable<TableColumnDescription> GetColumns() {
            IEnumerable<TableColumnDescription> columns = new List<TableColumnDescription>{
                new TableColumnDescription(Master.ConstantsTable_Name),
                new TableColumnDescription(Master.ConstantsTable_Datatype),
                new TableColumnDescription(Master.ConstantsTable_Value),
                new TableColumnDescription(Master.ConstantsTable_TagTable)
            };
            return columns;
        }

        /// <summary>
        /// Delegates to the constants collector, which locates the constants used in this.FCpu.
        /// </summary>
        protected override IEnumerable<ConstantData> GetElements() {
            return ComponentProvider.PrintingConstantsCollector.LocateUsedConstantsInFCpu(this.FCpu);
        }

        protected override IEnumerable<string> GetColumnValues(ConstantData element) {
            string name = element.Name;
            string type = element.Type;
            string value = element.Value;
            // The fourth value is kept in a variable named address but holds the tag table name,
            // which fills the TagTable column.
            string address = element.TagTableName;

            IEnumerable<string> result = new string[] { name, type, value, address };
            return result;
        }
        #endregion
    }
}
