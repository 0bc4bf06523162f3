using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Globalization;
using System.Reflection;

namespace Siemens.Welrator.RSE.Logic.SystemFunctions
{
    /// <summary>
    /// The helper class RsePrintingSection is used to encapsulate the properties and methods of a printing section together with printing data. 
    /// </summary>     
    public class RsePrintingSection
    {
        #region Private Fields
        /// <summary>
        /// Information to be printed from an action.
        /// </summary>
        IPrintActionData m_PrintActionData;

        /// <summary>
        /// External information on the structure of the section.
        /// </summary>
        IPrintingData m_PrintingData;

        /// <summary>
        /// Defines output specifically for the current selection of the user.
        /// </summary>
        IActionDataPrintItem m_PrintItem;

        /// <summary>
        /// Part to be printed
        /// </summary>
        IPrintingSection m_PrintingSection;
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the printing section for further access data, such as properties and subsections
        /// </summary>
        internal IPrintingSection PrintingSection
            { get { return m_PrintingSection; }}
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="RsePrintingSection" /> class.
        /// </summary>
        /// <param name="printingData">Information to be printed regarding the structure of the section to be printed</param>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="sectionName">Name of the section (e.g. "PLC System Diagnostic Event Messages")</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="style">Defines the initial (default) presentation style of the section </param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        /// <param name="printItem">Defines output specifically for the current selection of the user</param>
        /// <exception cref="System.ArgumentNullException">
        /// printingData
        /// or
        /// sectionId
        /// or
        /// sectionName
        /// or
        /// printItem
        /// </exception>
        public RsePrintingSection(IPrintingData printingData, string sectionId, string sectionName, int sortIndex, PrintingSectionStyle style, int priority, IActionDataPrintItem printItem)
        {
            if (printingData == null)
            {
                throw new ArgumentNullException("printingData");
            }

            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }

            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }

            m_PrintItem = printItem;
            m_PrintingData = printingData;

            // Lookup order: a top-level section with this id, then a sub-section of the top-level
            // "ReportSystemErrors" section, and only if both fail a new top-level section is
            // added, so an existing section is reused instead of duplicated.
            m_PrintingSection = m_PrintingData.GetSection(sectionId);
            if (m_PrintingSection == null)
            {
                m_PrintingSection = m_PrintingData.GetSection("ReportSystemErrors");

                if (m_PrintingSection != null)
                {
                    m_PrintingSection = m_PrintingSection.GetSubSection(sectionId);
                }
                if (m_PrintingSection == null)
                {
                    m_PrintingSection = m_PrintingData.AddSection(sectionId, sectionName, sortIndex, style, priority, m_PrintItem);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RsePrintingSection" /> class.
        /// </summary>
        /// <param name="printActionData">List of information to be printed from actions</param>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="sectionName">Name of the section (e.g. "PLC System Diagnostic Event Messages")</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="style">Defines the initial (default) presentation style of the section </param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        /// <param name="printItem">Defines output specifically for the current selection of the user</param>
        /// <exception cref="System.ArgumentNullException">
        /// printActionData
        /// or
        /// sectionId
        /// or
        /// sectionName
        /// or
        /// printItem
        /// </exception>
        public RsePrintingSection(IPrintActionData printActionData, string sectionId, string sectionName, int sortIndex, PrintingSectionStyle style, int priority, IActionDataPrintItem printItem)
        {
            if (printActionData == null)
            {
                throw new ArgumentNullException("printActionData");
            }

            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }

            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }
            
            m_PrintItem = printItem;
            m_PrintActionData = printActionData;

            // Unlike the IPrintingData overload, this one does not look inside
            // "ReportSystemErrors" before adding a new top-level section.
            m_PrintingSection = m_PrintActionData.PrintingData.GetSection(sectionId);
            if (m_PrintingSection == null)
            {
                m_PrintingSection = m_PrintActionData.PrintingData.AddSection(sectionId, sectionName, sortIndex, style, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RsePrintingSection" /> class.
        /// </summary>
        /// <param name="printingSection">Enclosing section to be printed with before we enter this section</param>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="sectionName">Name of the section (e.g. "PLC System Diagnostic Event Messages")</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="style">Defines the initial (default) presentation style of the section </param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        /// <param name="printItem">Defines output specifically for the current selection of the user</param>
        /// <exception cref="System.ArgumentNullException">
        /// printingSection
        /// or
        /// sectionId
        /// or
        /// sectionName
        /// or
        /// printItem
        /// </exception>
        public RsePrintingSection(IPrintingSection printingSection, string sectionId, string sectionName, int sortIndex, PrintingSectionStyle style, int priority, IActionDataPrintItem printItem)
        {
            if (printingSection == null)
            {
                throw new ArgumentNullException("printingSection");
            }

            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }

            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }

            m_PrintItem = printItem;

            // This assignment is replaced by the next line; the instance ends up wrapping the
            // sub-section, not the enclosing section.
            m_PrintingSection = printingSection;
            m_PrintingSection = printingSection.GetSubSection(sectionId);
            if (m_PrintingSection == null)
            {
                m_PrintingSection = printingSection.AddSubSection(sectionId, sectionName, sortIndex, style, priority, m_PrintItem);
            }

        }

        /// <summary>
        /// Adds a new sub section to the current printing section
        /// </summary>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>      
        /// <param name="sortIndex">Defines the position relative to other sections of the same level</param>
        /// <param name="style">Defines the initial (default) presentation style of the section </param>
        /// <param name="priority">Defines the print priority within this section</param>
        /// <param name="printItem">Defines output specifically for the current selection of the user</param>
        /// <returns>A new sub section printing information.</returns>
        /// <exception cref="System.ArgumentNullException">sectionId
        /// or
        /// printItem</exception>
        public RsePrintingSection AddSubSection(string sectionId, string sectionName, int sortIndex, PrintingSectionStyle style, int priority, IActionDataPrintItem printItem)
        {
            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }

            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }

            // The sub-section is added here and then looked up again under this section by the
            // new instance's constructor.
            m_PrintingSection.AddSubSection(sectionId, sectionName, sortIndex, style, priority, printItem);

            // The new instance wraps the sub-section of this section, so instances built from an
            // enclosing section can add sub-sections as well.
            return new RsePrintingSection(m_PrintingSection, sectionId, sectionName, sortIndex, style, priority, printItem);
        }

        /// <summary>
        /// Adds a new table to the current printing section
        /// </summary>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>      
        /// <param name="sortIndex">Defines the position relative to other sections of the same level</param>
        /// <param name="priority">Defines the print priority within this section</param>
        /// <param name="printItem">Defines output specifically for the current selection of the user</param>
        /// <returns>A new sub section printing information.</returns>
        /// <exception cref="System.ArgumentNullException">sectionId
        /// or printItem</exception>
        public RsePrintingSection AddSubSectionTable(string sectionId, int sortIndex, int priority, IActionDataPrintItem printItem)
        {
            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }
            
            // The id doubles as the section name, so a table sub-section has no separate caption.
            m_PrintingSection.AddSubSection(sectionId, sectionId, sortIndex, PrintingSectionStyle.TableRow, priority, printItem);

            return new RsePrintingSection(m_PrintingSection, sectionId, sectionId, sortIndex, PrintingSectionStyle.TableRow, priority, printItem);
        }

        /// <summary>
        /// Inserts an additional table row at the specified position in the current printing section
        /// </summary>
        /// <param name="sectionId">Id of the current section</param>     
        /// <param name="sortIndex">Defines the position relative to other sections of the same level</param>
        /// <param name="priority">Defines the print priority within this section</param>
        /// <returns>A new sub section printing information.</returns>
        /// <exception cref="System.ArgumentNullException">sectionId</exception>
        public RsePrintingSection AddTableRow(string sectionId, int sortIndex, int priority)
        {
            if (sectionId == null)
            {
                throw new ArgumentNullException("sectionId");
            }

            // Table rows carry an empty name and reuse this section's print item instead of taking
            // one as an argument.
            m_PrintingSection.AddSubSection(sectionId, string.Empty, sortIndex, PrintingSectionStyle.TableRow, priority, m_PrintItem);

            return new RsePrintingSection(m_PrintingSection, sectionId, string.Empty, sortIndex, PrintingSectionStyle.TableRow, priority, m_PrintItem);
        }

        /// <summary>
        /// Prints a label and value pair in a (usually 4 cells) table row
        /// </summary>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="resourceIdForLabel">Caption to be printed as label</param>
        /// <param name="pa">Property adapter to extract value to output</param>
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetPropertyTableEntry(string sectionId, string resourceIdForLabel, IPropertyAdapter pa, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            // The label is resolved from the RSE GUI resources with the invariant culture, so
            // printed labels do not follow the user interface language.
            var mlsId = new MultiLanguageString(resourceIdForLabel, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
            string label = mlsId.ToString(CultureInfo.InvariantCulture);

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(sectionId) == null)
            {
                // A null adapter or a null PropertyValue gives a null value.
                m_PrintingSection.AddProperty(sectionId, label, ((pa != null && pa.PropertyValue != null) ? (pa.PropertyValue).ToString() : null), unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a label/value pair in a (usually 4 cells) table line
        /// </summary>
        /// <param name="sectionId">Id of the current section</param>
        /// <param name="resourceIdForLabel">Caption to be printed as label</param>
        /// <param name="value">strin holding current system status value</param>
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetPropertyTableEntry(string sectionId, string resourceIdForLabel, string value, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            var mlsId = new MultiLanguageString(resourceIdForLabel, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
            string label = mlsId.ToString(CultureInfo.InvariantCulture);

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(sectionId) == null)
            {
                m_PrintingSection.AddProperty(sectionId, label, value, unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a label and the value of a property adapter in a (usually 4 cells) table row, using the property name as id
        /// </summary>
        /// <param name="resourceIdForLabel">Caption to be printed as label</param>
        /// <param name="pa">Property adapter to extract value to output</param>
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetProperty(string resourceIdForLabel, IPropertyAdapter pa, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            if (pa == null)
            {
                throw new ArgumentNullException("pa");
            }

            // Here the adapter's property name is the entry id, so two adapters with the same
            // property name cannot both be printed in one section.
            if (m_PrintingSection.GetProperty(pa.PropertyName) == null)
            {
                // A null PropertyValue gives a null value.
                string value = (pa.PropertyValue != null) ? (pa.PropertyValue).ToString() : null;
                var mlsId = new MultiLanguageString(resourceIdForLabel, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
                string label = mlsId.ToString(CultureInfo.InvariantCulture);
                m_PrintingSection.AddProperty(pa.PropertyName, label, value, unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Just prints a label in a (usually 4 cells) table row (helpful for heading)
        /// </summary>
        /// <param name="id">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="label">Caption to be printed as label</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetLabelOnly(string id, string label, int sortIndex, int priority)
        {
            if (m_PrintingSection.GetProperty(id) == null)
            {
                // The label is used as given, not looked up in resources, and value and unit are
                // empty strings.
                m_PrintingSection.AddProperty(id, label, "", "", sortIndex, false, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a (usually 4 cells) table row only with a label (helpful for heading)
        /// </summary>
        /// <param name="resourceIdForLabel">Caption to be printed as label</param>
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetLabel(string resourceIdForLabel, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            var mlsId = new MultiLanguageString(resourceIdForLabel, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
            string label = mlsId.ToString(CultureInfo.InvariantCulture);

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(resourceIdForLabel) == null)
            {
                m_PrintingSection.AddProperty(resourceIdForLabel, label, "", unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a  label (but as a non-attribute value) and its non-attribute corresponding value in a (usually 4 cells) table line
        /// </summary>
        /// <param name="sectionId">Id of the current section</param>
        /// <param name="pa">Property adapter to extract value to output</param>        
        /// <param name="value">string containing value (non-attribute) to be printed</param>      
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetPropertyWithValue(string sectionId, IPropertyAdapter pa, string value, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            if (pa == null)
            {
                throw new ArgumentNullException("pa");
            }

            // The label is looked up from the adapter's property name, while the value comes from
            // the separate string argument.
            var mlsId = new MultiLanguageString(pa.PropertyName, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
            string label = mlsId.ToString(CultureInfo.InvariantCulture);

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(sectionId) == null)
            {
                m_PrintingSection.AddProperty(sectionId, label, value, unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a label file use (e.g. "Enable Evaluation Servers") and the corresponding value in a (usually 4 cells) table line
        /// </summary>
        /// <param name="sectionId">Id of the section (e.g. "ReportSystemErrors")</param>
        /// <param name="name">Name of the label to be used for printing (name selected in attribute view)</param>
        /// <param name="pa">Property adapter to extract value to output</param>
        /// <param name="unit">Unit for value</param>
        /// <param name="sortIndex">Defines the position relative to other sections of the same level (not offered in GUI)</param>
        /// <param name="isIdColumn">Flag to indicate that this section can be collapsed and that we have empty cells with this label/value pair</param>
        /// <param name="priority">Defines the print priority within this section (test item designer only)</param>
        public void SetPropertyWithName(string sectionId, string name, IPropertyAdapter pa, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            if (pa == null)
            {
                throw new ArgumentNullException("pa");
            }

            var mlsId = new MultiLanguageString(name, "Siemens.Simatic.RSE.Gui", "Siemens.Simatic.RSE.Gui.Resources");
            string label = mlsId.ToString(CultureInfo.InvariantCulture);

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(sectionId) == null)
            {
                // pa was already checked for null above, so only a null PropertyValue can still
                // fail here, by throwing on ToString.
                m_PrintingSection.AddProperty(sectionId, label, ((pa != null) ? (pa.PropertyValue).ToString() : null), unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Prints a directly specified label / property value pair
        /// </summary>
        /// <param name="sectionId">Id of the current section</param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="sortIndex"></param>
        /// <param name="isIdColumn"></param>
        /// <param name="priority"></param>
        public void SetPropertyDirect(string sectionId, string label, string value, string unit, int sortIndex, bool isIdColumn, int priority)
        {
            // An empty id is rejected too, though it is reported as ArgumentNullException.
            if (string.IsNullOrEmpty(sectionId))
            {
                throw new ArgumentNullException("sectionId");
            }

            // Added here to the PropertyContainer strings used to be printed via test item designer. Note that the labels of composite attributes get printed separately 
            // from their corresponding sub elements that are decorated with "CompositeView.CommonViewAttribute=1"
            if (m_PrintingSection.GetProperty(sectionId) == null)
            {
                m_PrintingSection.AddProperty(sectionId, label, value, unit, sortIndex, isIdColumn, priority, m_PrintItem);
            }
        }

        /// <summary>
        /// Serializes the result
        /// </summary>
        public void Serialize()
        {
            // Passes through to the wrapped section; for a sub-section instance only that
            // sub-section is serialized.
            m_PrintingSection.Serialize();
        }
        #endregion
    }
}
