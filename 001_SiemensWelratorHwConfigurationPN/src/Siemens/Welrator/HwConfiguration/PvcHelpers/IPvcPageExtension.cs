namespace Siemens.Welrator.HwConfiguration.PvcHelpers
{
    using System.Collections.Generic;
    using System.Xml;
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>
    /// Extends one page of a property view: sections to add to the page's XML, sections to replace,
    /// where the added sections find their resources, and the property adapters they show.
    /// </summary>
    public interface IPvcPageExtension
    {
        string PageName { get; }

        /// <summary>Put before the ids of the extension's controls.</summary>
        string ControlPrefix { get; set; }

        /// <summary>The callbacks the extension's controls call, by name (added to the page's own).</summary>
        IDictionary<string, object> ClientCallbacks { get; }

        /// <summary>XML documents whose sections are added to the page.</summary>
        IEnumerable<XmlNode> XmlPageExtension { get; }

        /// <summary>Section id to the XML text that replaces the section.</summary>
        IDictionary<string, string> XmlPageSectionReplacement { get; }

        /// <summary>Section id to the node that tells where the section's resources are.</summary>
        IDictionary<string, XmlNode> ResourceLocationOfSections { get; }

        IEnumerable<IPropertyAdapter> PropertyAdapters { get; }
    }
}
