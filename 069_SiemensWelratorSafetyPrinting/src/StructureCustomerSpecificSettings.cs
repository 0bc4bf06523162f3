namespace Siemens.Welrator.Safety.Printing
{
    using System;
    using System.Xml;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
    using System.Linq;
    using System.Reflection;
    using Siemens.Welrator.Safety.Interface.FOM;
    using System.Globalization;

    /// <summary>
    /// structure for the printing of customer-specific settings
    /// </summary>
    internal class StructureCustomerSpecificSettings : Structure
    {
        /// <summary>
        /// Object to the controller target
        /// </summary>
        private Interface.FOM.IFCpu m_Cpu;

        /// <summary>
        /// Object to the controller target
        /// </summary>
        private IFCpu FCpu
        {
            // The controller object is created once on first access and cached; if creation fails
            // the field stays null and the next access tries again.
            get
            {
                if (m_Cpu == null)
                {
                    FailsafeObjectFactory.TryCreate(ComponentProvider.ControllerTarget, out m_Cpu);
                }
                return m_Cpu;
            }
        }

        /// <summary>
        /// Indicator for the content of the customer specific setting object. Should not be printed if there are no settings (e.g. SC-build)
        /// </summary>
        private bool HasToBePrinted
        {
            get
            {
                // Any() enumerates the stored settings, so an empty storage suppresses the whole
                // chapter, not just the table.
                return (FCpu != null && FCpu.IsValid && FCpu.CustomerSpecificSettingsStorage.CustomerSpecificSettings.Any());
            }
        }

        ///<summary>
        /// Initiate structure overview
        ///</summary>
        protected override void InitStructure()
        {
            // Without settings no root node is built, which leaves this structure without any
            // printable content.
            if (!HasToBePrinted)
            {
                return;
            }
            // Defines the root node of the print structure
            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Resources.Master.CustomerSpecificSettings_Header));
            IPrintNode node = CreatePrintNode("CustomerSpecificSettings");
            RootNode.AddPrintNode(node);
        }

        protected override void LayoutStructure(Automation.CommonServices.Printing.Content.IClientContentDocument clientContentDocument)
        {
            // This check must match InitStructure, otherwise layout would reference a node that
            // was never created.
            if (clientContentDocument == null || !HasToBePrinted)
            {
                return;
            }

            //Define text-element in content file
            Automation.CommonServices.Printing.Content.ClientContentItem clientConentItem = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(clientConentItem);

            //Define the layout of the settings table
            XmlWriter writerIntendedLayout = clientContentDocument.CreateClientContentItem(GetContentItemId("CustomerSpecificSettings"));
            // This opens the table element that the WriteEndElement after WriteSettings closes.
            BasicPrintContent.WriteSingleFragmentTable(writerIntendedLayout, IntendedLayout.Table, 1);
            writerIntendedLayout.WriteStartElement("RootColumns");
            string alignment = "left";
            string unitInmm = "mm";
            // Column widths are 40 mm for the name and 60 mm for the description, giving 100 mm in
            // total.
            BasicPrintContent.WriteLeafColumnDescription(writerIntendedLayout, Resources.Master.CustomerSpecificSettings_Name, "40", alignment, unitInmm);
            BasicPrintContent.WriteLeafColumnDescription(writerIntendedLayout, Resources.Master.CustomerSpecificSettings_Info, "60", alignment, unitInmm);
            writerIntendedLayout.WriteEndElement();

            WriteSettings(FCpu, writerIntendedLayout);
            // Closes the table element opened by WriteSingleFragmentTable; the rows have to be
            // written before it.
            writerIntendedLayout.WriteEndElement();

            //After all structure nodes are layouted, add to the document
            clientContentDocument.AddClientContentItem(writerIntendedLayout);
        }

        /// <summary>
        /// Writes all set customer specific information to the xml writer
        /// </summary>
        /// <param name="cpu">CPU</param>
        /// <param name="xw">xml writer</param>
        private void WriteSettings(IFCpu cpu, XmlWriter xw)
        {
            foreach (Interface.CustomerSpecificSettings setting in cpu.CustomerSpecificSettingsStorage.CustomerSpecificSettings)
            {
                WriteSingleSetting(xw, setting);
            }
        }

        /// <summary>
        /// Writes a single setting to the xml writer
        /// </summary>
        /// <param name="xw">xml writer</param>
        /// <param name="setting">single setting to write</param>
        private void WriteSingleSetting(XmlWriter xw, Interface.CustomerSpecificSettings setting)
        {
            // One row per setting, with exactly two cells to match the two columns declared above.
            xw.WriteStartElement("LeafRow");
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetNameString(setting));
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetInformationString(setting));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Returns a string with the resolved multilanguage string from resource with concern to
        /// the given enum value and its attribute name to be printed
        /// </summary>
        /// <param name="setting">setting identification (enum name)</param>
        /// <returns>string to be printed</returns>
        private string GetNameString(Interface.CustomerSpecificSettings setting)
        {
            Interface.Attributes.CustomerSpecificSettingsCategoryAttribute customerSpecificSettingsCategory = GetCustomerSpecificAttributesCategory(setting);
            return GetRessourceString(customerSpecificSettingsCategory.RessourceIdName);
        }

        /// <summary>
        /// Returns a string with the resolved multilanguage string from resource with concern to
        /// the given enum value and its attribute info to be printed
        /// </summary>
        /// <param name="setting">setting identification (enum name)</param>
        /// <returns>string to be printed</returns>
        private string GetInformationString(Interface.CustomerSpecificSettings setting)
        {
            Interface.Attributes.CustomerSpecificSettingsCategoryAttribute customerSpecificSettingsCategory = GetCustomerSpecificAttributesCategory(setting);
            return GetRessourceString(customerSpecificSettingsCategory.RessourceIdInfo);
        }

        /// <summary>
        /// Returns a string with the resolved multilanguage string for a given resourceId
        /// </summary>
        /// <param name="ressourceId">ressource string to look up in</param>
        /// <returns>string to be printed</returns>
        private string GetRessourceString(string ressourceId)
        {
            // The text is resolved with the current UI culture, so the printout follows the
            // UI language.
            return new Automation.Basics.MultiLanguageString(ressourceId, typeof(Resources.Master)).ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Returns the customer specific attribut category to a given setting,
        /// there must be exactly one
        /// </summary>
        /// <param name="setting">setting identification (enum name)</param>
        /// <returns>enum attribute</returns>
        private Interface.Attributes.CustomerSpecificSettingsCategoryAttribute GetCustomerSpecificAttributesCategory(Interface.CustomerSpecificSettings setting)
        {
            // Single throws if the enum member has no category attribute or more than one, so
            // every printed setting needs exactly one.
            return typeof(Interface.CustomerSpecificSettings).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField).Single(t => t.Name.Equals(setting.ToString())).GetCustomAttributes(typeof(Interface.Attributes.CustomerSpecificSettingsCategoryAttribute), true).OfType<Interface.Attributes.CustomerSpecificSettingsCategoryAttribute>().Single();
        }
    }
}
