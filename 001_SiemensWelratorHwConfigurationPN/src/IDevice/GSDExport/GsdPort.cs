/*
 * Builds the GSDML PortSubmoduleItem element for one PROFINET port configuration object. The
 * constructor calls Init once, which reads the port's attributes (and some of its interface's)
 * into fields and registers a "Port n" text in the shared text list. CreateXml later writes those
 * cached values as attributes. Most optional attributes appear only when the source attribute was
 * present or true, and some also need a minimum GsdmlVersion. Location returns the subslot number,
 * while Id, Children and AddChild throw NotSupportedException.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// A port item has no children, so its whole XML fragment comes from the fields that Init
    /// fills.
    /// </summary>
    internal class GsdPort : IGsdObject
    {
        // needed attributes
        const string cIsInterfacePdevDecentral = "PnPdevParametrizationDecentral";
        
        readonly GsdTextList m_TextList;
        readonly GsdmlVersion m_GsdmlVersion;
        readonly IConfigObject m_Obj;
        bool m_IsFiberOptic;
        bool m_PowerBudgetControlSupported;
        string m_Id;
        int m_Subslot;
        string m_SubmoduleIdentNumber;
        IList<int> m_MauTypes;
        /// <summary>
        /// Space-separated list of distinct fiber optic types in ascending order; it stays null for
        /// ports that are not fiber optic, so CreateXml omits the attribute.
        /// </summary>
        string m_FiberOpticTypes;
        bool m_DeactivationSupported;
        /// <summary>
        /// A value of -1 means PnAPI was not found, and CreateXml writes the API attribute only
        /// when this is zero or more.
        /// </summary>
        int m_Api;
        string m_TextId;
        /// <summary>
        /// Holds the literal "true" or "false" text written to ParameterizationDisallowed, which is
        /// the inverse of IsInterfacePdevDecentral at construction time.
        /// </summary>
        string m_ParamDisallowed;
        bool m_SupportsRingConfig;
        bool m_IsDefaultRingPort;
        int m_MaxPortRxDelay;
        int m_MaxPortTxDelay;
        bool m_CheckMauTypeSupported;
        bool m_CheckMauTypeDifferenceSupported;
        bool m_ExportCheckMauTypeDifferenceSupported; // Needed to export new attribute only in GSD-V2.32
        string m_LinkStateDiagCap;
        bool m_ShortPreambleLengthSupported;
        /// <summary>
        /// Set only for decentrally parameterized interfaces; it decides whether
        /// ShortPreamble100MBitSupported is written at all.
        /// </summary>
        bool m_ExportShortPreambleLengthSupported;
        bool m_IsIuM5Supported;
        bool m_PnPortSFPThresholdMonSupported;
        bool m_PnPortSFPTxFaultMonSupported;
        bool m_PnPortSFPRxLossMonSupported;

        /// <summary>
        /// Is the interface Decentrally parameterized.
        /// </summary>
        public bool IsInterfacePdevDecentral
        {
            get
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // The interface is looked up again on every get, so Init and CreateXml each see
                // the attribute value current at that moment. A missing attribute yields the
                // default 0.
                uint pnPdevParametrizationDecentral = ((IConfigObject)NavigationUtilities.GetInterfaceOfPort(m_Obj)).AttributeAccess.GetAnyAttribute(cIsInterfacePdevDecentral, accessCode, 0u);
                // Only the exact value 1 counts as decentral.
                return pnPdevParametrizationDecentral == 1u;
            }
        }

        public GsdPort(IConfigObject obj, GsdTextList textList, GsdmlVersion gsdmlVersion)
        {
            m_TextList = textList;
            m_GsdmlVersion = gsdmlVersion;
            m_Obj = obj;

            // initialize some fields
            m_DeactivationSupported = false;
            m_Api = -1;
            m_IsFiberOptic = false;
            m_PowerBudgetControlSupported = false;
            m_SupportsRingConfig = false;
            m_IsDefaultRingPort = false;
            m_IsIuM5Supported = false;

            // Init reads m_Obj and writes to m_TextList, so it must run after both are assigned.
            this.Init();
        }
        private void Init()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // for fiber optic modules
            m_Obj.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic",accessCode, 0);
            // Only the presence of PnFiberOptic marks the port as fiber optic; its value is
            // discarded here and read again in InitFiberOpticTypes.
            if (accessCode.IsOkay)
            {
                this.m_IsFiberOptic = true;
            }

            // submodule identnumber is only possible for specialized modules - like fiber optic modules
            UInt32 submoduleIdentNumber = m_Obj.AttributeAccess.GetAnyAttribute("PnSubmoduleIdentNumber", accessCode.GetNew(), 0U);
            if (accessCode.IsOkay)
            {
                // Lower-case hex without padding, e.g. 418 becomes "0x1a2".
                this.m_SubmoduleIdentNumber = string.Format(CultureInfo.InvariantCulture,"0x{0:x}", submoduleIdentNumber);
            }
            else
            {
                // Without a PnSubmoduleIdentNumber attribute, a fixed ident number is chosen
                // depending only on the fiber optic flag.
                if (this.m_IsFiberOptic)
                {
                    this.m_SubmoduleIdentNumber = "0x0000C010";
                }
                else
                {
                    this.m_SubmoduleIdentNumber = "0x0000C000";
                }
            }

            // if this is the case, find out which fiber optic types are possible
            if (this.m_IsFiberOptic)
            {
                this.InitFiberOpticTypes();
            }

            // Each read is preceded by Reset so that IsOkay reflects only the call that follows.
            accessCode.Reset();
            this.m_PowerBudgetControlSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnPowerBudgetControlSupported", accessCode, false);

            accessCode.Reset();
            m_Subslot = m_Obj.AttributeAccess.GetAnyAttribute("PnSubslotNumber", accessCode, 0);
            
            accessCode.Reset();
            int pnPortNumber = m_Obj.AttributeAccess.GetAnyAttribute("PnPortNumber", accessCode, 0);
            // Port number 2 gives Id and TextId "Port_2" with display text "Port 2". A missing
            // PnPortNumber gives "Port_0".
            m_Id = string.Format(CultureInfo.InvariantCulture,"Port_{0}", pnPortNumber);
            m_TextId = m_Id;
            
            m_TextList.AddText(m_TextId, string.Format(CultureInfo.InvariantCulture,"Port {0}",pnPortNumber));

            accessCode.Reset();
            // Each byte-convertible child of the enumerated medium/duplex value list becomes a MAU
            // type, in enumeration order and without removing duplicates. The value 8 is left out,
            // and children that are not bytes are skipped.
            ICompositeAttribute mautypes = m_Obj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnEthernetMediumDuplex/Enumerated", accessCode, null);
            m_MauTypes = new List<int>();

            // loop through all enumeration items
            foreach (ICompositeAttribute enumItem in mautypes.Children)
            {
                // get value if attribute can be casted to type byte
                byte value;
                // the value 8 is not exported as MAU type
                if (enumItem.GetValueAsByte(out value) && value != 8)
                {
                    // add value to mautype list
                    m_MauTypes.Add(value);
                }
            }
            accessCode.Reset();
            m_CheckMauTypeSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnCheckMAUTypeSupported", accessCode, false);
            accessCode.Reset();
            m_CheckMauTypeDifferenceSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnCheckMAUTypeDifferenceSupported", accessCode, false);
            // Whether the attribute exists is kept apart from its value. This lets the V2.32
            // export write an explicit "false" when the attribute exists but is false, and omit it
            // when the attribute is missing.
            if (accessCode.IsOkay)
            {
                m_ExportCheckMauTypeDifferenceSupported = true;
            }

            accessCode.Reset();
            m_Obj.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", accessCode, false);
            // Deactivation support is inferred from the attribute being present, not from its
            // value.
            if (accessCode.IsOkay)
            {
                m_DeactivationSupported = true;
            }

            accessCode.Reset();
            uint pnAPI = m_Obj.AttributeAccess.GetAnyAttribute("PnAPI", accessCode, 0U);
            if (accessCode.IsOkay)
            {
                m_Api = (int)pnAPI;
            }

            accessCode.Reset();
            int maxRxDelay = m_Obj.AttributeAccess.GetAnyAttribute("PnIrtPortRxDelay", accessCode, 0);
            // Delays that are absent stay 0, and CreateXml writes only positive delays.
            if (accessCode.IsOkay)
            {
                m_MaxPortRxDelay = maxRxDelay;
            }

            accessCode.Reset();
            int maxTxDelay = m_Obj.AttributeAccess.GetAnyAttribute("PnIrtPortTxDelay", accessCode, 0);
            if (accessCode.IsOkay)
            {
                m_MaxPortTxDelay = maxTxDelay;
            }

            accessCode.Reset();
            m_SupportsRingConfig = m_Obj.AttributeAccess.GetAnyAttribute("PnMrpSupportsRingConfig", accessCode, false);

            accessCode.Reset();
            m_IsDefaultRingPort = m_Obj.AttributeAccess.GetAnyAttribute("PnMrpIsDefaultRingPort", accessCode, false);

            accessCode.Reset();
            m_PnPortSFPThresholdMonSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnPortSFPThresholdMonSupp", accessCode, false);
            accessCode.Reset();
            m_PnPortSFPTxFaultMonSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnPortSFPTxFaultMonSupp", accessCode, false);
            accessCode.Reset();
            m_PnPortSFPRxLossMonSupported = m_Obj.AttributeAccess.GetAnyAttribute("PnPortSFPRxLossMonSupp", accessCode, false);


            // ParamterisationDisallowed
            m_ParamDisallowed = !IsInterfacePdevDecentral ? "true" : "false";

            // LinkStateDiag
            m_LinkStateDiagCap = GetLinkStateDiagCapValue(m_Obj);
            accessCode.Reset();

            // I&M5 support is read from the port's interface and stays false when no interface is
            // found.
            IConfigObject interfaceOfPort = (IConfigObject)NavigationUtilities.GetInterfaceOfPort(m_Obj);
            if (interfaceOfPort != null)
            {
                this.m_IsIuM5Supported = interfaceOfPort.AttributeAccess.GetAnyAttribute("PnIoIuM5Supported", accessCode.GetNew(), false);
            }
            // This must follow the initialization of m_Obj, because it reads further port
            // attributes when the interface is decentral.
            this.InitShortPreambleLengthSupportedAttributes();
        }

        /// <summary>
        /// Collects the distinct fiber optic types from the port's current PnFiberOptic value and
        /// from every enumerated value. SortedList keys order them ascending. For example, a
        /// current type 5 plus enumerated types 3 and 5 gives "3 5".
        /// </summary>
        private void InitFiberOpticTypes()
        {
            System.Collections.Generic.SortedList<uint, uint> fibertypes = new System.Collections.Generic.SortedList<uint, uint>();
            
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ulong pnfiberoptic = m_Obj.AttributeAccess.GetAnyAttribute("PnFiberOptic", accessCode, 0UL);
            uint fibertype = ExtractFiberOpticType(pnfiberoptic);
            // The first Add needs no ContainsKey check because the list is still empty.
            fibertypes.Add(fibertype, fibertype);

            ICompositeAttribute attr = m_Obj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnFiberOptic/Enumerated", accessCode.GetNew(), null);
            foreach (ICompositeAttribute i in attr.Children)
            {
                long value;
                // Children that cannot be read as Int64 are skipped. A negative long keeps its bit
                // pattern when cast to ulong, so its upper 32 bits are still extracted.
                if (i.GetValueAsInt64(out value))
                {
                    uint ft = ExtractFiberOpticType((ulong)value);
                    if (!fibertypes.ContainsKey(ft))
                    {
                        fibertypes.Add(ft, ft);
                    }
                }
            }

            // export fibertype of all medules
            System.Text.StringBuilder ftsb = new System.Text.StringBuilder();
            foreach (UInt32 ft in fibertypes.Keys)
            {
                ftsb.Append((int)ft);
                ftsb.Append(" ");
            }

            // TrimEnd with an empty character array trims trailing whitespace, which drops the
            // space after the last type.
            this.m_FiberOpticTypes = ftsb.ToString().TrimEnd(new char[] { });
        }
        /// <summary>
        /// Returns the upper 32 bits (bit 32 to 63) of the value.
        /// </summary>
        private static uint ExtractFiberOpticType(ulong lFiberOpticItem)
        {
            ulong shiftedRight = lFiberOpticItem >> 32;
            // After the 32-bit shift the value always fits into a uint, so Convert.ToUInt32 cannot
            // overflow.
            return Convert.ToUInt32(shiftedRight);
        }

        private void InitShortPreambleLengthSupportedAttributes()
        {
            // For central parameterization both flags stay false, so ShortPreamble100MBitSupported
            // is never exported.
            if (IsInterfacePdevDecentral)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                this.m_ExportShortPreambleLengthSupported = m_Obj.AttributeAccess.GetAnyAttribute<bool>("PnIrtGenerateAdjustPreambleLengthV14", accessCode, false);
                this.m_ShortPreambleLengthSupported = m_Obj.AttributeAccess.GetAnyAttribute<bool>("PnIrtShortPreamble100MBitSupported", accessCode.GetNew(), false);
            }
        }

        #region IGSDObject Members

        public string Id
        {
            get { throw new NotSupportedException(); }
        }

        public int Location
        {
            // The location of a port is its subslot number, read from PnSubslotNumber during Init.
            get { return m_Subslot; }
        }

        public ICollection<IGsdObject> Children(ChildType type)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Create a new xml port element.
        /// </summary>
        /// <param name="writer">The xml writer.</param>
        public void CreateXml(XmlTextWriter writer)
        {
            // Every attribute is written before CreateMauTypeList adds a child element, because
            // XmlWriter accepts attributes only while the start tag is still open.
            writer.WriteStartElement("PortSubmoduleItem");
            writer.WriteAttributeString("ID", m_Id);
            writer.WriteAttributeString("TextId", m_TextId);
            writer.WriteAttributeString("SubslotNumber", Convert.ToString(m_Subslot));
            writer.WriteAttributeString("SubmoduleIdentNumber",m_SubmoduleIdentNumber);
            writer.WriteAttributeString("ParameterizationDisallowed",m_ParamDisallowed);
            if (m_MaxPortRxDelay > 0)
            {
                writer.WriteAttributeString("MaxPortRxDelay", Convert.ToString(m_MaxPortRxDelay));
            }
            if (m_MaxPortTxDelay > 0)
            {
                writer.WriteAttributeString("MaxPortTxDelay", Convert.ToString(m_MaxPortTxDelay));
            }
            // LinkStateDiagnosisCapability needs GSDML V2.31, a non-empty mapped capability and a
            // decentral interface, and the last of these is evaluated again at write time.
            if (m_GsdmlVersion.IsVersionSupported("V2.31") && 
                !string.IsNullOrEmpty(m_LinkStateDiagCap) &&
                IsInterfacePdevDecentral)
            {
                writer.WriteAttributeString("LinkStateDiagnosisCapability", m_LinkStateDiagCap);
            }
            if (m_GsdmlVersion.IsVersionSupported("V2.32") && m_IsIuM5Supported)
            {
                writer.WriteAttributeString("IM5_Supported", "true");
            }
            if (m_PowerBudgetControlSupported)
            {
                writer.WriteAttributeString("PowerBudgetControlSupported", "true");
            }
            if (m_MauTypes.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (int mauType in m_MauTypes)
                {
                    sb.Append(mauType);
                    sb.Append(" ");
                }
                // Trim removes the trailing separator, so MAU types 0 and 16 are written as "0
                // 16".
                writer.WriteAttributeString("MAUTypes", sb.ToString().Trim());
            }
            if (!string.IsNullOrEmpty(m_FiberOpticTypes))
            {
                writer.WriteAttributeString("FiberOpticTypes", m_FiberOpticTypes);
            }
            if (m_Api >= 0)
            {
                writer.WriteAttributeString("API", Convert.ToString(m_Api));
            }
            // PortDeactivationSupported is always written, either "true" or "false".
            if (m_DeactivationSupported)
            {
                writer.WriteAttributeString("PortDeactivationSupported", "true");
            }
            else
            {
                writer.WriteAttributeString("PortDeactivationSupported", "false");
            }

            if (m_GsdmlVersion.IsVersionSupported("V2.31") && m_CheckMauTypeSupported)
            {
                writer.WriteAttributeString("CheckMAUTypeSupported", "true");
            }

            if (m_SupportsRingConfig)
            {
                writer.WriteAttributeString("SupportsRingportConfig", "true");
            }
            if (m_IsDefaultRingPort)
            {
                writer.WriteAttributeString("IsDefaultRingport", "true");
            }

            // Once the export flag is set and V2.31 is supported, both true and false are written
            // explicitly.
            if (m_ExportShortPreambleLengthSupported && m_GsdmlVersion.IsVersionSupported("V2.31"))
            {
                if (m_ShortPreambleLengthSupported)
                {
                    writer.WriteAttributeString("ShortPreamble100MBitSupported", "true");
                }
                else
                {
                    writer.WriteAttributeString("ShortPreamble100MBitSupported", "false");
                }
            }

            // The SFP monitoring kinds are joined in fixed order with semicolons. For example,
            // threshold and RxLoss support gives "ThresholdBased;RxLoss".
            List<string> sfpDiagMonitoring = new List<string>();
            if (m_PnPortSFPThresholdMonSupported) sfpDiagMonitoring.Add("ThresholdBased");
            if (m_PnPortSFPTxFaultMonSupported) sfpDiagMonitoring.Add("TxFault");
            if (m_PnPortSFPRxLossMonSupported) sfpDiagMonitoring.Add("RxLoss");
            if (sfpDiagMonitoring.Count > 0)
            {
                writer.WriteAttributeString("SFPDiagnosisMonitoring", string.Join(";", sfpDiagMonitoring));
            }

            // V2.32 adds CheckMAUTypeDifferenceSupported and the MAUTypeList child element.
            if (m_GsdmlVersion.IsVersionSupported("V2.32"))
            {
                if (m_ExportCheckMauTypeDifferenceSupported)
                {
                    if (m_CheckMauTypeDifferenceSupported)
                    {
                        writer.WriteAttributeString("CheckMAUTypeDifferenceSupported", "true");
                    }
                    else
                    {
                        writer.WriteAttributeString("CheckMAUTypeDifferenceSupported", "false");
                    }
                }
                CreateMauTypeList(writer);
            }
            writer.WriteEndElement();
        }

        public void AddChild(IGsdObject obj, ChildType type)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Maps 1, 2 and 3 to "Up", "Down" and "Up+Down". A missing attribute defaults to 1, giving
        /// "Up". Any other value gives an empty string, which makes CreateXml omit the attribute.
        /// </summary>
        private static string GetLinkStateDiagCapValue(IConfigObject port)
        {
            string capability = string.Empty;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            var attrValue = port.AttributeAccess.GetAnyAttribute("PnLinkStateDiagnosisCapability", accessCode, 1);

            switch (attrValue)
            {
                case 1:
                    capability = "Up";
                    break;
                case 2:
                    capability = "Down";
                    break;
                case 3:
                    capability = "Up+Down";
                    break;
            }

            return capability;
        }
        /// <summary>
        /// Writes one MAUTypeItem per collected MAU type. When no types were collected, an empty
        /// MAUTypeList element is still written.
        /// </summary>
        private void CreateMauTypeList(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("MAUTypeList");
            foreach (int t in m_MauTypes)
            {
                writer.WriteStartElement("MAUTypeItem");
                writer.WriteAttributeString("Value", Convert.ToString(t));
                // MAUTypeItem with value 0 (AUTONEG) should not have "AdjustSupported" attribute
                if (t != 0)
                {
                    writer.WriteAttributeString("AdjustSupported", "true");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
