/*
 * Lays out a two-column table, Name and Value, with one row per named value of a named value type.
 * The base class drives the table; this type only supplies the id, header, empty-table text,
 * width, chapter, columns and rows.
 */
namespace Siemens.Welrator.Safety.Printing
{
    using Siemens.Welrator.Safety.Printing.Resources;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using System.Collections.Generic;

    internal abstract class StructureNvtTableBase : StructureTable<INamedValue>
    {
        protected INamedValueType NamedValueType { get; }

        protected StructureNvtTableBase(INamedValueType namedValueType)
        {
            NamedValueType = namedValueType;
        }

        protected override string TableId => NamedValueType.Name;

        /// <summary>
        /// Example: name "Speed" with namespace "Drive" gives "Speed.Drive - " followed by the
        /// type's source; an empty or null namespace gives "Speed - " followed by the source.
        /// </summary>
        protected override string TableHeaderResourceId => NamedValueType.Name + (!string.IsNullOrEmpty(NamedValueType.Namespace) ? "." + NamedValueType.Namespace : "") + " - " + NamedValueType.Type.Source;

        protected override string TableNoElementsResourceId => Master.NvtTable_NoNvt;

        protected override string MinimumWidth => "36";

        protected override string ChapterNumber => "99";

        protected override IEnumerable<TableColumnDescription> GetColumns()
        {
            return new[] { new TableColumnDescription("Name"), new TableColumnDescription("Value") };
        }

        protected override IEnumerable<INamedValue> GetElements()
        {
            return NamedValueType.NamedValues;
        }

        /// <summary>
        /// Cell order must match GetColumns: name first, then the value string.
        /// </summary>
        protected override IEnumerable<string> GetColumnValues(INamedValue element)
        {
            return new[] { element.Name, element.Value.ValueString };
        }
    }
}
