namespace Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting
{
    using System.Collections.Generic;

    /// <summary>
    /// A section of the printed property pages of an object: it holds named properties (label,
    /// value, unit) and sub-sections, ordered by their sort index.
    /// </summary>
    public interface IPrintingSection
    {
        string SectionId { get; }

        string Name { get; }

        int SortIndex { get; }

        IPrintingSection ParentSection { get; }

        IEnumerable<object> Properties { get; }

        /// <summary>The property of that name, or null.</summary>
        object GetProperty(string name);

        void AddProperty(string name, string displayName, string value, string unit, int sortIndex, bool needsTranslation, int width = 0, IActionDataPrintItem printItem = null);

        /// <summary>The sub-section of that id, or null.</summary>
        IPrintingSection GetSubSection(string sectionId);

        IPrintingSection AddSubSection(string sectionId, string name, int sortIndex, PrintingSectionStyle style, int width = 0, IActionDataPrintItem printItem = null);

        void SetSectionValues(string name, int sortIndex, PrintingSectionStyle style, int width = 0);

        /// <summary>The data the section is printed into.</summary>
        IPrintingData PrintingData { get; }

        /// <summary>Whether the section was written into its printing data.</summary>
        bool IsSerialized { get; }

        /// <summary>Writes the section into its printing data.</summary>
        void Serialize();
    }
}
