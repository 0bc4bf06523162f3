using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Nav;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Xml;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.GsdExport.Profisafe;
using System.Text;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using System.Linq;
using System.Collections;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Writes one VirtualSubmoduleItem entry of the exported GSD and registers its name, comment
    /// and data texts in the shared text list, so the text ids it references resolve in the
    /// ExternalTextList.
    /// </summary>
    internal class GsdVirtualSubmodule : IGsdObject
    {
        #region Fields

        /// <summary>
        /// text file that contains all text fragments referring by the exported gsd
        /// </summary>
        private readonly GsdTextList m_TextList;

        /// <summary>
        /// failsafe exporter
        /// </summary>
        private readonly IFailsafeExporter m_FailsafeExporter;

        /// <summary>
        /// target gsdml version
        /// </summary>
        private readonly GsdmlVersion m_GsdmlVersion;

        /// <summary>
        /// Input Address Range
        /// </summary>
        private readonly string m_InAddressRange;

        /// <summary>
        /// Output Address Range
        /// </summary>
        private readonly string m_OutAddressRange;

        /// <summary>
        /// Slot of the virtual submodule
        /// </summary>
        private readonly string m_Slot;

        /// <summary>
        /// Subslot of the virtual submodule
        /// </summary>
        private readonly int m_Subslot;

        /// <summary>
        /// SubmoduleId of virtual submodule
        /// </summary>
        private readonly string m_SubmoduleId;

        /// <summary>
        /// Unique identification of the virtual submodule within the GSD.
        /// </summary>
        private readonly string m_Id;

        /// <summary>
        /// Name of the Virtual Submodule
        /// </summary>
        private readonly string m_Name;

        /// <summary>
        /// True if iso mode is enabled, otherwise false
        /// </summary>
        private readonly bool m_IsoModeEnabled;

        /// <summary>
        /// Represents the writable I&M Records of the interface.
        /// </summary>
        private readonly string m_WriteableImRecords;

        /// <summary>
        /// Contains a map of IsochroneValues
        /// </summary>
        private readonly IDictionary<string, int> m_IsoValues;

        /// <summary>
        /// true if profi energy is used
        /// </summary>
        private readonly bool m_ProfiEnergy;

        /// <summary>
        /// true if the interface supports I&M5 data
        /// </summary>
        private readonly bool m_IuM5Supported;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets a value if IuM Data are required.
        /// </summary>
        private bool IuMDataRequired
        {
            // Subslots below 1001 count as needing I&M data; any subslot of 1001 or above, such as
            // 1001 or 1999, returns false, so Writeable_IM_Records is not written for them.
            get
            {
                // For the first interface (1 - 3) and for interface submodules we need I&M data.
                // For the first port (1001 - 1999) we don't need IuM data because of a possible use of SNMP
                if (m_Subslot < 1001)
                    return true;
                else return false;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Only the keys "Object", "IsochroneValues", "Interface" and "ConnectedModule" are read;
        /// other keys are ignored. A missing key leaves its value null, and a value of the wrong
        /// type also becomes null because of the "as" casts.
        /// </summary>
        public GsdVirtualSubmodule(NameObjectCollection parameters, GsdTextList textList, GsdmlVersion gsdmlVersion)
        {
            this.m_TextList = textList;

            IConfigBase obj = null;
            IConfigBase interfaceSubSlot = null;
            IConfigBase connectedModule = null;
            this.m_GsdmlVersion = gsdmlVersion;

            // Keys are compared ordinally, so they must match exactly, including case.
            foreach (string item in parameters.Keys)
            {
                if (string.Compare(item.ToString(), "Object", StringComparison.Ordinal) == 0)
                {
                    obj = parameters[item] as IConfigBase;
                }
                else if (string.Compare(item.ToString(), "IsochroneValues", StringComparison.Ordinal) == 0)
                {
                    this.m_IsoValues = parameters[item] as IDictionary<string, int>;
                }
                else if (string.Compare(item.ToString(), "Interface", StringComparison.Ordinal) == 0)
                {
                    interfaceSubSlot = parameters[item] as IConfigBase;
                }
                else if (string.Compare(item.ToString(), "ConnectedModule", StringComparison.Ordinal) == 0)
                {
                    connectedModule = parameters[item] as IConfigBase;
                }
            }

            // With no "Object" entry the communication type falls back to 0, which selects the
            // generic failsafe exporter.
            int amCommunicationType = obj != null ? obj.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode(), 0) : 0;
            // Only this exact communication type value switches to the NCM PROFIsafe exporter,
            // which also needs the interface and the text list.
            if (amCommunicationType == 21)
            {
                m_FailsafeExporter = new ProfisafeNcmExporter(obj, interfaceSubSlot, textList);
            }
            else
            {
                m_FailsafeExporter = new FailsafeExporter(connectedModule);
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            uint submoduleIdentNumber;

            // The access code is reset before each read so that a failure status from an earlier
            // read does not carry over.
            attributeAccessCode.Reset();
            submoduleIdentNumber = obj.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", attributeAccessCode, 0);
            // The ident number is written as upper-case hex without a prefix; CreateXml adds "0x".
            // For example, 0x3A1 becomes "3A1" here and "0x3A1" in the XML.
            m_SubmoduleId = submoduleIdentNumber.ToString("X");

            // Read the slot number and subslot number (attr. PositionNumber and PnSubslotNumber). 
            attributeAccessCode.Reset();
            // The slot is the PositionNumber of the parent item, not of the submodule itself.
            int positionNumber = ((IConfigBase)obj.LinkAccess.GetLinkedObject(
                (int)DeviceItemData.Parent)).AttributeAccess.GetAnyAttribute<int>(
                "PositionNumber", attributeAccessCode, 0);
            this.m_Slot = Convert.ToString(positionNumber);

            attributeAccessCode.Reset();
            this.m_Subslot = obj.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attributeAccessCode, 0);

            // Read io type flags
            attributeAccessCode.Reset();
            int ioType = obj.AttributeAccess.GetAnyAttribute<int>("IoType", attributeAccessCode, 0);

            // An IoType of 0 falls back to the forwarded GUI io type. If that is also 0, the
            // default branch below leaves both lengths at 0.
            if (ioType == 0)
            {
                attributeAccessCode.Reset();
                ioType = obj.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", attributeAccessCode, 0);
            }

            // Address length intialization
            int outputLength = 0;
            int inputLength = 0;

            // Create the ID
            this.m_Id = string.Format("VSM_{0}_{1}", this.m_Slot, this.m_Subslot);

            attributeAccessCode.Reset();
            string fullAttrValue = obj.AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode, string.Empty);
            // Invalid XML characters are removed from the name before it is stored, so the text
            // list value can be written as an attribute.
            m_Name = GeneralUtilities.RemoveInvalidXmlChars(fullAttrValue);
            // AddText ignores ids that already exist, so a second submodule with the same slot and
            // subslot keeps the first name.
            this.m_TextList.AddText(this.m_Id + "_Name", this.m_Name);

            attributeAccessCode.Reset();
            CoreTextAttribute comment = obj.AttributeAccess.GetAnyAttribute<CoreTextAttribute>("Comment", attributeAccessCode, null);
            // An empty comment text is still registered, so the InfoText TextId written in
            // CreateXml always has an entry.
            if (comment != null)
            {
                // Only the project's default language is exported, because the text list holds a
                // single primary language.
                this.m_TextList.AddText(this.m_Id + "_Comment", comment[obj.CoreObject.Context.DefaultLanguage]);
            }
            else
            {
                this.m_TextList.AddText(this.m_Id + "_Comment", string.Empty);
            }

            // Switch depending on Input, Output or None
            switch (ioType)
            {
                case 1: // Input
                    attributeAccessCode.Reset();
                    inputLength = obj.AttributeAccess.GetAnyAttribute<int>("InAddressRange", attributeAccessCode, 0);
                    break;
                case 2: // Output
                    attributeAccessCode.Reset(); outputLength = obj.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", attributeAccessCode, 0);
                    break;
                case 3: // Input and Output present
                    attributeAccessCode.Reset();
                    inputLength = obj.AttributeAccess.GetAnyAttribute<int>("InAddressRange", attributeAccessCode, 0);
                    attributeAccessCode.Reset();
                    outputLength = obj.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", attributeAccessCode, 0);
                    break;
                default: // no input or output data
                    break;
            }

            this.m_InAddressRange = Convert.ToString(outputLength);
            this.m_OutAddressRange = Convert.ToString(inputLength);

            // The id itself is registered as a text; it is the TextId used by the Input and Output
            // DataItems.
            this.m_TextList.AddText(this.m_Id, m_Id);

            // I&M data and IsoMode have a meaning for the first (1-3), interface submodules or first port (1001-1999) only!
            attributeAccessCode.Reset();
            this.m_IsoModeEnabled = obj.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", attributeAccessCode, false);

            // Writeable I&M records are only read for GSDML V2.31 or later; for older versions the
            // field stays null and the attribute is skipped.
            if (this.m_GsdmlVersion.IsVersionSupported("V2.31"))
                this.m_WriteableImRecords = this.GetWriteableImRecords(interfaceSubSlot);

            // GetNew supplies a fresh access code, so these reads do not need a separate Reset.
            this.m_IuM5Supported = interfaceSubSlot.AttributeAccess.GetAnyAttribute<bool>("PnIoIuM5Supported", attributeAccessCode.GetNew(), false);
            this.m_ProfiEnergy = obj.AttributeAccess.GetAnyAttribute<bool>("PnPROFIEnergyUse", attributeAccessCode.GetNew(), false);
        }

        #region IGsdObject Members

        /// <summary>
        /// The ID the VirtualSubmoduleItem is written with (VSM_slot_subslot).
        /// </summary>
        public string Id
        {
            get { return m_Id; }
        }

        /// <summary>
        /// A virtual submodule is a leaf of the export tree: it takes no children.
        /// </summary>
        public void AddChild(IGsdObject obj, ChildType type)
        {
            throw new NotSupportedException();
        }

        public ICollection<IGsdObject> Children(ChildType type)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the location of the submodule (slot number for a device
        /// and a slot number cross a module number for a module )
        /// </summary>
        public int Location
        {
            // For this item the location is the subslot number.
            get { return m_Subslot; }
        }

        /// <summary>
        /// This methode is used in order to create the xml-string for the actual object
        /// </summary>
        public void CreateXml(XmlTextWriter writer)
        {
            // DOMAIN: creating the virtual submodule node
            writer.WriteStartElement("VirtualSubmoduleItem");

            // attributes

            writer.WriteAttributeString("SubmoduleIdentNumber", string.Format("0x{0}", m_SubmoduleId));
            // The submodule is fixed in exactly its own configured subslot.
            writer.WriteAttributeString("FixedInSubslots", Convert.ToString(m_Subslot));
            writer.WriteAttributeString("ID", m_Id);

            // The attribute is written only when I&M data applies to the subslot and at least one
            // writable record exists.
            if (IuMDataRequired && !string.IsNullOrEmpty(this.m_WriteableImRecords))
            {
                writer.WriteAttributeString("Writeable_IM_Records", this.m_WriteableImRecords);
            }

            //Failsafe flag export depending on the interface communication type
            if (m_FailsafeExporter.IsFailsafe)
            {
                writer.WriteAttributeString("PROFIsafeSupported", "true");
            }

            // IM5_Supported and MayIssueProcessAlarm are written only for GSDML V2.32 or later.
            if (m_GsdmlVersion.IsVersionSupported("V2.32"))
            {
                if (this.m_IuM5Supported)
                {
                    writer.WriteAttributeString("IM5_Supported", "true");
                }

                // Suppress the MayIssueProcessAlarm flag within the generated GSD file to avoid 
                // cyclic configuration errors for devices that does not have any input data and 
                // supports process alarms.
                writer.WriteAttributeString("MayIssueProcessAlarm", "false");
            }

            // MODULE: io data
            writer.WriteStartElement("IOData");
            // Ordinal string comparison of the version text. The IOPS_Length and IOCS_Length
            // attributes are written for versions that compare at or below "V2.32".
            if (String.Compare(m_GsdmlVersion.ToString(), "V2.32", StringComparison.Ordinal) <= 0)
            {
                // Neither virtual submodules nor their metadata itself use these attributes. But the xml 
                // schema for the external submodules which is Common to virtual and plug submodules 
                // requires mandatory entries for the attributes IOPS_Length, IOCS_Length
                // The values for IOPS_Length and IOCS_Length are having no meaning for a virtual submodule,
                // but we need to write it to meet the schema.
                writer.WriteAttributeString("IOPS_Length", "1");
                writer.WriteAttributeString("IOCS_Length", "1");
            }

            // Input and Output always without ConsumerStatus and ProviderStatus
            m_FailsafeExporter.ExportIoDataAttributes(writer);

            // No Input element is written when the length is "0", so a submodule without input
            // data carries no empty Input node.
            if (!string.IsNullOrEmpty(this.m_InAddressRange) && !string.Equals(this.m_InAddressRange, "0"))
            {
                writer.WriteStartElement("Input");
                // Non-failsafe data is a single OctetString item of the whole length; failsafe
                // data items are written by the exporter instead.
                if (false == m_FailsafeExporter.IsFailsafe)
                {
                    writer.WriteStartElement("DataItem");
                    writer.WriteAttributeString("Length", this.m_InAddressRange);
                    writer.WriteAttributeString("DataType", "OctetString");
                    writer.WriteAttributeString("TextId", this.m_Id);
                    writer.WriteEndElement();
                }
                else
                {
                    // Failsafe input is marked as consistent across all items.
                    writer.WriteAttributeString("Consistency", "All items consistency");
                    m_FailsafeExporter.ExportInputDataItems(writer);
                }
                writer.WriteEndElement();
            }

            // No Output element is written when the length is "0", just as for input.
            if (!string.IsNullOrEmpty(this.m_OutAddressRange) && !string.Equals(this.m_OutAddressRange, "0"))
            {
                writer.WriteStartElement("Output");
                if (false == m_FailsafeExporter.IsFailsafe)
                {
                    writer.WriteStartElement("DataItem");
                    writer.WriteAttributeString("Length", this.m_OutAddressRange);
                    writer.WriteAttributeString("DataType", "OctetString");
                    writer.WriteAttributeString("TextId", this.m_Id);
                    writer.WriteEndElement();
                }
                else
                {
                    // Failsafe output is marked as consistent across all items, just as for input.
                    writer.WriteAttributeString("Consistency", "All items consistency");
                    m_FailsafeExporter.ExportOutputDataItems(writer);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // Failsafe parameters follow the IOData element and come before ModuleInfo in the
            // written XML.
            m_FailsafeExporter.ExportFailsafeParameters(writer);

            // MODULE: module info
            writer.WriteStartElement("ModuleInfo");

            writer.WriteStartElement("Name");
            // This TextId matches the "_Name" entry registered in the constructor.
            writer.WriteAttributeString("TextId", this.m_Id + "_Name");
            writer.WriteEndElement();

            writer.WriteStartElement("InfoText");
            // This TextId matches the "_Comment" entry, which always exists, empty if there is no
            // comment.
            writer.WriteAttributeString("TextId", this.m_Id + "_Comment");
            writer.WriteEndElement();

            writer.WriteEndElement();

            // DOMAIN: iso mode
            this.CreateIsochroneModeElement(writer);

            // DOMAIN: ProfiEnergy
            if (this.m_ProfiEnergy)
            {
                writer.WriteStartElement("PROFIenergy");
                // ProfileVersion is added only for GSDML V2.33 or later; older versions get an
                // empty PROFIenergy element.
                if (this.m_GsdmlVersion.IsVersionSupported("V2.33"))
                {
                    writer.WriteAttributeString("ProfileVersion", "V1.0");
                }
                writer.WriteEndElement();
            }

            // Closes VirtualSubmoduleItem.
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Creates the isochrone mode element
        /// </summary>
        /// <param name="writer">XmlWriter instance</param>
        private void CreateIsochroneModeElement(XmlWriter writer)
        {
            // only write the Iso mode attributes if iso mode is enabled
            if (m_IsoModeEnabled && (m_IsoValues != null && m_IsoValues.Count > 0))
            {
                // All six keys must be present in the iso values map, or the indexer throws
                // KeyNotFoundException.
                writer.WriteStartElement("IsochroneMode");
                writer.WriteAttributeString("IsochroneModeRequired", "true");
                writer.WriteAttributeString("T_DC_Base", Convert.ToString(m_IsoValues["T_DC_Base"]));
                writer.WriteAttributeString("T_DC_Min", Convert.ToString(m_IsoValues["T_DC_Min"]));
                writer.WriteAttributeString("T_DC_Max", Convert.ToString(m_IsoValues["T_DC_Max"]));
                writer.WriteAttributeString("T_IO_Base", Convert.ToString(m_IsoValues["T_IO_Base"]));
                writer.WriteAttributeString("T_IO_InputMin", Convert.ToString(m_IsoValues["T_IO_InputMin"]));
                writer.WriteAttributeString("T_IO_OutputMin", Convert.ToString(m_IsoValues["T_IO_OutputMin"]));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets a formatted string with the writable I&amp;M records of an interface.
        /// </summary>
        /// <param name="obj">Object of type INTERFACE_SUBMODULE.</param>
        /// <returns>A string.</returns>
        /// <remarks>
        /// An empty string is returned if there are no writable I&amp;M records available.
        /// </remarks>
        private string GetWriteableImRecords(IConfigBase obj)
        {
            // A failed read leaves the code not okay, and then an empty string is returned.
            AttributeAccessCode code = new AttributeAccessCode();
            StringBuilder writer = new StringBuilder();
            ICompositeAttribute writeableImRecords = obj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoWriteAbleIuMRecords/Enumerated", code, null);

            if (code.IsOkay)
            {
                // The record values are joined with single spaces. For example, children 1, 2 and
                // 3 give "1 2 3"; Trim removes the trailing space.
                foreach (ICompositeAttribute child in writeableImRecords.Children)
                {
                    writer.Append(child.Value);
                    writer.Append(" ");
                }
            }

            return writer.ToString().Trim();
        }
        #endregion methods
    }

}
