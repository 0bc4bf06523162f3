using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Prints the properties of a dialog: a print run keeps its root section under the custom argument
    /// "PrintSection" of its action data; each section holds the shown properties (display name, value) of the
    /// property adapters of the dialog's property container.
    /// </summary>
    public static class PrintingUtilities
    {
        private const string c_RootSectionArgument = "PrintSection";
        private const int c_Width = 100;

        /// <summary>The section of the print run with the id (the root section or one below it); null when there is none.</summary>
        public static IPrintingSection GetPrintingSection(IPrintActionData printData, string sectionId)
        {
            IPrintingSection root = printData?.CustomArguments[c_RootSectionArgument] as IPrintingSection;
            return Find(root, sectionId);
        }

        private static IPrintingSection Find(IPrintingSection section, string sectionId)
        {
            if (section == null || string.Equals(section.SectionId, sectionId, StringComparison.Ordinal))
            {
                return section;
            }
            return section.GetSubSection(sectionId);
        }

        /// <summary>
        /// Adds the shown properties of the container to a sub-section of the section (its id the section key, e.g.
        /// "sec_InterfaceOptionsHeader@ParameterInterfaceOptionsMenu", named by the part before '@').
        /// </summary>
        public static void AddPrintingDataToSection(IPrintingSection section, IActionData printData, IPropertyContainer propertyAdapters, string dialogName, string sectionKey, string controlPrefix, Assembly resourceAssembly)
        {
            if (section == null || propertyAdapters == null)
            {
                return;
            }
            IActionDataPrintItem printItem = (printData as IItemizedActionData)?.FirstItem as IActionDataPrintItem;
            string sectionName = string.IsNullOrEmpty(sectionKey) ? dialogName : sectionKey.Split('@')[0];
            IPrintingSection target = section.GetSubSection(sectionKey)
                                      ?? section.AddSubSection(sectionKey, sectionName, section.Properties.Count(), default(PrintingSectionStyle), c_Width, printItem);
            AddProperties(target, propertyAdapters, printData, printItem);
        }

        /// <summary>
        /// Prints the dialog's properties that no section has printed yet into a section of the dialog below the root
        /// section of the print run; nothing when the dialog is among the sections not to update.
        /// </summary>
        public static void DoGetPrintingData(IActionData printData, IPropertyContainer propertyAdapters, string dialogName, IList<string> sectionsNotToUpdate, IList<string> headerKeys, Assembly resourceAssembly)
        {
            IPrintingSection root = printData?.CustomArguments[c_RootSectionArgument] as IPrintingSection;
            if (root == null || propertyAdapters == null || (sectionsNotToUpdate != null && sectionsNotToUpdate.Contains(dialogName)))
            {
                return;
            }
            AddPrintingDataToSection(root, printData, propertyAdapters, dialogName, dialogName, string.Empty, resourceAssembly);
        }

        private static void AddProperties(IPrintingSection section, IPropertyContainer propertyAdapters, IActionData printData, IActionDataPrintItem printItem)
        {
            CultureInfo culture = (printData as IPrintActionData)?.Culture ?? CultureInfo.CurrentCulture;
            int sortIndex = section.Properties.Count();
            foreach (string name in propertyAdapters.Properties.ToList())
            {
                IPropertyAdapter adapter = propertyAdapters[name];
                if (adapter == null || !adapter.Browsable || section.GetProperty(name) != null)
                {
                    continue;
                }
                object value;
                try
                {
                    value = adapter.PropertyValue;
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                section.AddProperty(name, name, Convert.ToString(value, culture) ?? string.Empty, string.Empty, sortIndex++, false, c_Width, printItem);
            }
        }
    }
}
