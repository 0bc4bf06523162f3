/*
 * Defines the chapter "2a" table listing the system named value types used by the F-CPU, plus the
 * data record that each row is built from. StructureTable supplies the table id, header,
 * empty-table text, minimum width, columns and elements through the overrides below. Each element
 * then turns into one row of three values: name, namespace and version.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    class StructureSystemNvtOverviewTable : StructureTable<SystemNvtData>
    {
        protected override string TableId
        {
            get { return "SystemNamedValueTypeTable"; }
        }

        protected override string TableHeaderResourceId
        {
            // This header is a fixed text and is not looked up in the Master resources, unlike the
            // empty-table text.
            get { return "System Named Value Types"; }
        }

        protected override string TableNoElementsResourceId
        {
            get { return Master.NvtTable_NoNvt; }
        }

        protected override string MinimumWidth
        {
            get { return "36"; }
        }

        protected override string ChapterNumber
        {
            get { return "2a"; }
        }

        protected override IEnumerable<TableColumnDescription> GetColumns()
        {
            return new[]
            {
                new TableColumnDescription(Master.NvtTable_Name),
                new TableColumnDescription(Master.NvtTable_Namespace),
                new TableColumnDescription("Version")
            };
        }

        protected override IEnumerable<SystemNvtData> GetElements()
        {
            return ComponentProvider.PrintingNvtCollector.GetUsedSystemNvts(FCpu);
        }

        protected override IEnumerable<string> GetColumnValues(SystemNvtData element)
        {
            // The order of these values must match GetColumns, so name, namespace and version land
            // under their own column titles.
            return new[]
            {
                element.Name,
                GetPrintableNamespace(element.Namespace),
                element.Version
            };
        }

        private string GetPrintableNamespace(string ns)
        {
            // A null or empty namespace is printed as "--" so that the cell is never blank.
            if (!string.IsNullOrEmpty(ns))
            {
                return ns;
            }
            return "--";
        }
    }

	/// <summary>
	/// A PrintingWrapper for a <see cref="Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType"/> that holds the version informations
	/// </summary>
	public class SystemNvtData
	{
		/// <summary>
		/// the name of the nvt
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// the namespace of the nvt
		/// </summary>
		public string Namespace { get; }

		/// <summary>
		/// the version of the nvt
		/// </summary>
		public string Version { get; }

		/// <summary>
		/// the NamedValueType itself
		/// </summary>
		public Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType NamedValueType { get; }

		/// <summary>
		/// Name and namespace are read from namedValueType when the object is built, so a null
		/// namedValueType throws a NullReferenceException here. The version comes from the caller
		/// and is not read from the type.
		/// </summary>
		public SystemNvtData(string version, Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType namedValueType)
		{
			Name = namedValueType.Name;
			Namespace = namedValueType.Namespace;
			Version = version;
			NamedValueType = namedValueType;
		}
	}
}
