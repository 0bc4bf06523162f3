using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Root of the generated description: collects access points and modules, then writes the whole
    /// document in one pass through CreateXml; identity values come only from the constructor
    /// parameters.
    /// </summary>
    internal class GsdFrame : IGsdObject
    {
        /// <summary>
        /// The GSDML version of the Xml.
        /// E.g. this controls which features should be exported.
        /// </summary>
        private readonly GsdmlVersion m_GsdmlVersion;
        /// <summary>
        /// Family name of the IDevice.
        /// </summary>
        private string m_ProductFamily;
        /// <summary>
        /// Vendor name of the IDevice.
        /// </summary>
        private string m_VendorName;
        private string m_DeviceID;
        private string m_VendorId;
        private string m_DistributorID;
        /// <summary>
        /// List of daps of the IDevice.
        /// </summary>
        private List<IGsdObject> m_Daps;
        /// <summary>
        /// List of Modules of the device.
        /// </summary>
        private List<IGsdObject> m_Modules;
        /// <summary>
        /// Gsd text list.
        /// </summary>
        private GsdTextList m_TextList;
        /// <summary>
        /// Gsd graphics.
        /// </summary>
        private GsdGraphics m_GsdGraphics;

        /// <summary>
        /// The GSDML version of the Xml e.g. this controls which features should be exported.
        /// </summary>
        private GsdmlVersion GsdmlVersion
        {
            get { return m_GsdmlVersion; }
        }

        /// <summary>
        /// Only the six known keys are read and others are ignored; a missing key leaves its field
        /// null, and a value of the wrong type also becomes null because of the "as" casts.
        /// </summary>
        public GsdFrame(NameObjectCollection parameters, GsdTextList textList, GsdmlVersion gsdmlVersion)
        {
            m_Daps = new List<IGsdObject>();
            m_Modules = new List<IGsdObject>();
            m_TextList = textList;
            m_GsdmlVersion = gsdmlVersion;

            foreach (string nameKey in parameters.Keys)
            {
                switch (nameKey)
                {
                    case "DeviceID":
                        m_DeviceID = parameters[nameKey] as string;
                        break;
                    case "VendorID":
                        m_VendorId = parameters[nameKey] as string;
                        break;
                    case "ProductFamily":
                        m_ProductFamily = parameters[nameKey] as string;
                        break;
                    case "VendorName":
                        m_VendorName = parameters[nameKey] as string;
                        break;
                    case "GsdGraphics":
                        m_GsdGraphics = parameters[nameKey] as GsdGraphics;
                        break;
                    case "DistributorID":
                        m_DistributorID = parameters[nameKey] as string;
                        break;
                }
            }
        }

        /// <summary>
        /// Get the Id of the GsdObject.
        /// </summary>
        public string Id
        {
            // The frame is the document root and has no id of its own, so asking for one throws.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get the location in the GSD XML.
        /// </summary>
        public int Location
        {
            // The frame has no slot or subslot position, so asking for one throws.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Return child objects of given type.
        /// </summary>
        ///<returns>
        /// The child objects.
        /// </returns>
        ///<param name="type">The type of the child objects.</param>
        public ICollection<IGsdObject> Children(ChildType type)
        {
            // Returns a copy, so callers cannot change the internal access point list; any type
            // other than Dap yields an empty list.
            var ret = new List<IGsdObject>();
            switch (type)
            {
                case ChildType.Dap:
                    foreach (var d in m_Daps)
                    {
                        ret.Add(d);
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Create the Gsdml frame.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void CreateXml(XmlTextWriter writer)
        {
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;
            // Indentation has to be set before the first write to affect the whole document.
            writer.WriteStartDocument();

            // Write root element
            writer.WriteStartElement(string.Empty, "ISO15745Profile", "http://www.profibus.com/GSDML/2003/11/DeviceProfile");
            // The xsi prefix is declared as a literal attribute so that the schemaLocation
            // attribute written next can use it.
            writer.WriteAttributeString(string.Empty, "xmlns:xsi", string.Empty, "http://www.w3.org/2001/XMLSchema-instance");
            // The schema file name follows the target version, so the same export validates
            // against the schema of the version it was made for.
            writer.WriteAttributeString(string.Empty, "xsi:schemaLocation", string.Empty, string.Format(CultureInfo.InvariantCulture, "http://www.profibus.com/GSDML/2003/11/DeviceProfile ..\\XSD\\GSDML-DeviceProfile-{0}.xsd", GsdmlVersion));

            writer.WriteStartElement("ProfileHeader");
            writer.WriteElementString("ProfileIdentification", "PROFINET Device Profile");
            writer.WriteElementString("ProfileRevision", "1.00");
            writer.WriteElementString("ProfileName", "Device Profile for PROFINET Devices");
            writer.WriteElementString("ProfileSource", "PROFIBUS Nutzerorganisation e. V. (TORVORA)");
            writer.WriteElementString("ProfileClassID", "Device");
            writer.WriteStartElement("ISO15745Reference");
            writer.WriteElementString("ISO15745Part", "4");
            writer.WriteElementString("ISO15745Edition", "1");
            writer.WriteElementString("ProfileTechnology", "GSDML");
            writer.WriteEndElement(); // End ISO15745Reference
            writer.WriteEndElement(); // End ProfileHeader

            writer.WriteStartElement("ProfileBody");
            
            writer.WriteStartElement("DeviceIdentity");
            writer.WriteAttributeString("VendorID", m_VendorId);
            writer.WriteAttributeString("DeviceID", m_DeviceID);
            writer.WriteStartElement("InfoText");
            writer.WriteAttributeString("TextId", "EmptyString");
            writer.WriteEndElement();
            writer.WriteStartElement("VendorName");
            writer.WriteAttributeString("Value", m_VendorName);
            writer.WriteEndElement();
            // Distributor is written only when an id is present and the target version is at least
            // V2.45; older schemas would reject the element.
            if (!string.IsNullOrWhiteSpace(m_DistributorID) && m_GsdmlVersion.IsVersionSupported("V2.45"))
            {
                writer.WriteStartElement("Distributor");
                writer.WriteAttributeString("DistributorID", m_DistributorID);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();   // End DeviceIdentity                        

            writer.WriteStartElement("DeviceFunction");
            writer.WriteStartElement("Family");
            writer.WriteAttributeString("MainFamily", "PLCs");
            writer.WriteAttributeString("ProductFamily", m_ProductFamily);
            writer.WriteEndElement();   // End Family
            writer.WriteEndElement();   // End DeviceFunction

            writer.WriteStartElement("ApplicationProcess");
            writer.WriteStartElement("DeviceAccessPointList");
            // The explicit GsdDap cast throws InvalidCastException if any other object was added
            // as a Dap child.
            foreach (GsdDap dap in m_Daps)
            {
                dap.CreateXml(writer);
            }
            writer.WriteEndElement();    // End DapList;

            // ModuleList is left out when there are no modules, rather than written empty.
            if (m_Modules.Count > 0)
            {
                writer.WriteStartElement("ModuleList");
                foreach (GsdModule module in m_Modules)
                {
                    module.CreateXml(writer);
                }
                writer.WriteEndElement(); // moduleList
            }

            // Graphics and texts come last, after all modules have run, because building modules
            // and ports adds entries to the shared text list. m_GsdGraphics must be set by the
            // "GsdGraphics" parameter or this throws.
            m_GsdGraphics.CreateGraphicsListXml(writer);
            m_TextList.CreateXml(writer);
            writer.WriteEndElement(); // End Application process
            writer.WriteEndElement(); // End ProfileBody
            writer.WriteEndElement(); // End ISO15745Profile
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Add a child gsd object to the gsdml frame.
        /// </summary>
        /// <param name="obj">The child object.</param>
        /// <param name="type">Child object type.</param>
        public void AddChild(IGsdObject obj, ChildType type)
        {
            switch (type)
            {
                case ChildType.Dap:
                    // Children are written in the order they were added; no sorting by slot
                    // happens here.
                    m_Daps.Add(obj);
                    break;
                case ChildType.Module:
                    m_Modules.Add(obj);
                    break;
            }
        }
    }
    /// <summary>
    /// One module item for a virtual module; its id, ident number, name and comment are read from
    /// the hardware object during construction.
    /// </summary>
    internal class GsdModule : IGsdObject
    {
        private const string cModuleId = "M_{0}";

        /// <summary>
        /// Gsd text list.
        /// </summary>
        private GsdTextList m_TextList; 
        /// <summary>
        /// Id of the module.
        /// </summary>
        private readonly string m_Id;
        /// <summary>
        /// Module Ident Number.
        /// </summary>
        private readonly string m_ModuleIdentNumber;
        /// <summary>
        /// The slot of the module.
        /// </summary>
        private readonly int m_Slot;
        /// <summary>
        /// Module name.
        /// </summary>
        private readonly string m_NameValue;
        /// <summary>
        /// The module comment.
        /// </summary>
        private readonly string m_Comment;
        /// <summary>
        /// The virtual submodule item.
        /// </summary>
        private List<IGsdObject> m_VirtualSubmodules;

        /// <summary>
        /// Initializes a new instance of the <see cref="GsdModule" /> class.
        /// </summary>
        /// <param name="parameters">
        /// Containing the Id of the module and the hardware config object of the module.
        /// </param>
        /// <param name="textList">
        /// The Gsd text list.
        /// </param>
        public GsdModule(NameObjectCollection parameters, GsdTextList textList)
        {
            m_TextList = textList; 

            // The "Object" parameter is required: without it hwObj stays null and the attribute
            // reads below throw.
            Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject hwObj = null;

            foreach (string nameKey in parameters.Keys)
            {
                switch (nameKey)
                {
                    case "ModuleId":
                        m_ModuleIdentNumber = parameters[nameKey] as string;
                        break;
                    case "Object":
                        hwObj = parameters[nameKey] as Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;
                        break;

                }
            }

            //Create empty list
            m_VirtualSubmodules = new List<IGsdObject>();

            // get attributes of the module
            Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            m_Slot = hwObj.AttributeAccess.GetAnyAttribute("PositionNumber", accessCode, 0);
            // The id comes from the slot, for example slot 3 gives "M_3", and it is also
            // registered as its own text.
            m_Id = string.Format(CultureInfo.InvariantCulture, cModuleId, m_Slot);
            //add text to texlist
            m_TextList.AddText(m_Id, m_Id);

            accessCode.Reset();
            int uModuleIdentNumber = hwObj.AttributeAccess.GetAnyAttribute("PnModuleIdentNumber", accessCode, 0);
            // Any "ModuleId" parameter value is overwritten here by the attribute, formatted as
            // uppercase hex without a prefix, for example 42 becomes "2A"; CreateXml adds the
            // "0x".
            m_ModuleIdentNumber = uModuleIdentNumber.ToString("X");

            // Every pass overwrites the name and comment, so only the last virtual submodule's
            // values are kept; with no submodules both stay null.
            foreach (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject virtualSubmodule in Common.PnNavigationUtility.GetVirtPnSubmoduleOfVirtPnModule(hwObj))
            {
                accessCode.Reset();
                m_NameValue = virtualSubmodule.AttributeAccess.GetAnyAttribute("Name", accessCode, string.Empty);
                accessCode.Reset();
                var comment = virtualSubmodule.AttributeAccess.GetAnyAttribute("Comment", accessCode, (Siemens.Automation.ObjectFrame.ICoreText)null);
                if (comment != null)
                {
                    m_Comment = comment.Text;
                }
                else
                {
                    m_Comment = string.Empty;
                }
            }
        }

        /// <summary>
        /// Adds a virtual submodule item, e.g. Module ports, to the gsdml module.
        /// </summary>
        /// <param name="vsm">The vsm.</param>
        public void AddVirtualSubmoduleItem(IGsdObject vsm)
        {
            // Same effect as AddChild with ChildType.Submodule.
            m_VirtualSubmodules.Add(vsm);
        }
        #region IGsdObject Members

        /// <summary>
        /// Gets the Id of the GsdObject.
        /// </summary>
        public string Id
        {
            get
            {
                return m_Id;
            }
        }

        /// <summary>
        /// Gets the location in the GsdXML.
        /// </summary>
        public int Location
        {
            get { return m_Slot; }
        }

        public ICollection<IGsdObject> Children(ChildType type)
        {
            throw new NotSupportedException();
        }

        public void AddChild(IGsdObject obj, ChildType type)
        {
            switch (type)
            {
                case ChildType.Submodule:
                    m_VirtualSubmodules.Add(obj);
                    break;
            }
        }

        /// <summary>
        /// Create an XmlFragment.
        /// </summary>
        /// <param name="writer">The XmlWriter.</param>
        public void CreateXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("ModuleItem");
            writer.WriteAttributeString("ID", m_Id);
            writer.WriteAttributeString("ModuleIdentNumber", string.Format(CultureInfo.InvariantCulture,"0x{0}",m_ModuleIdentNumber));
            writer.WriteStartElement("ModuleInfo");
            writer.WriteStartElement("Name");
            // The name value is written as a text id, and the info text id is made from it with
            // "_Comment" appended.
            writer.WriteAttributeString("TextId", m_NameValue);
            writer.WriteEndElement();
            writer.WriteStartElement("InfoText");
            writer.WriteAttributeString("TextId", string.Format(CultureInfo.InvariantCulture, "{0}_Comment", m_NameValue));
            writer.WriteEndElement();
            writer.WriteEndElement(); // End Module info

            if (m_VirtualSubmodules.Count > 0)
            {
                writer.WriteStartElement("VirtualSubmoduleList");
                // The explicit GsdVirtualSubmodule cast throws if any other object type was added
                // as a submodule.
                foreach (GsdVirtualSubmodule vsm in m_VirtualSubmodules)
                {
                    vsm.CreateXml(writer);
                }
                writer.WriteEndElement();
            }
            
            writer.WriteEndElement(); // End module item
        }

        #endregion
    }
}
