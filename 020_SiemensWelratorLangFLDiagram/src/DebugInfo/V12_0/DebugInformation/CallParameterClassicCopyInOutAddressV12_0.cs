namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    using System;
    using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
    using System.Xml;

    /// <summary>
    /// Contains information about copy in and copy out operands.
    /// </summary>
    class CallParameterClassicCopyInOutAddressV12_0
    {
        /// <summary>
        /// Address of the copy in target.
        /// </summary>
        private int m_CopyInSAC;
        /// <summary>
        /// Address of the copy out source.
        /// </summary>
        private int m_CopyOutSAC;
        /// <summary>
        /// Allow access to the target to which the copy-in/out refers.
        /// </summary>
        private DebugInformationSTLClassicV12_0StatusTarget m_LookAt;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CallParameterClassicCopyInOutAddressV12_0()
        {
            // -1 marks an address as absent, so GetXML leaves out the attribute and SetXML
            // restores -1 when it is missing.
            m_CopyInSAC = -1;
            m_CopyOutSAC = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallParameterClassicCopyInOutAddressV12_0" /> class.
        /// </summary>
        /// <param name="copyInOutAddress">The copy in out address.</param>
        /// <exception cref="System.ArgumentNullException">copyInOutAddress</exception>
        public CallParameterClassicCopyInOutAddressV12_0(ICopyInOutAddress copyInOutAddress)
        {
            if (copyInOutAddress == null)
            {
                throw new ArgumentNullException("copyInOutAddress");
            }

            // LookAt is converted into the V12_0 status target enum, and the SAC values are copied
            // as they are.
            this.m_CopyInSAC = copyInOutAddress.CopyInSAC;
            this.m_CopyOutSAC = copyInOutAddress.CopyOutSAC;
            this.m_LookAt = DebugInformationSTLClassicV12_0.ConvertStatusTarget(copyInOutAddress.LookAt);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallParameterClassicCopyInOutAddressV12_0" /> class.
        /// </summary>
        /// <param name="copyInOutAddress">The copy in out address.</param>
        /// <exception cref="System.ArgumentNullException">copyInOutAddress</exception>
        public CallParameterClassicCopyInOutAddressV12_0(CallParameterClassicCopyInOutAddressV12_0 copyInOutAddress)
        {
            if (copyInOutAddress == null)
            {
                throw new ArgumentNullException("copyInOutAddress");
            }

            this.m_CopyInSAC = copyInOutAddress.CopyInSAC;
            this.m_CopyOutSAC = copyInOutAddress.CopyOutSAC;
            // Both LookAt and the SAC fields are value copies, so the new object shares no state
            // with the source.
            this.m_LookAt = copyInOutAddress.LookAt;
        }

        /// <summary>
        /// Property to specify CopyInSAC
        /// </summary>
        public int CopyInSAC
        {
            set { this.m_CopyInSAC = value; }
            get { return this.m_CopyInSAC; }
        }

        /// <summary>
        /// Property to specify CopyOutSAC.
        /// </summary>
        public int CopyOutSAC
        {
            set { this.m_CopyOutSAC = value; }
            get { return this.m_CopyOutSAC; }
        }

        /// <summary>
        /// Property to specify LookAt.
        /// </summary>
        public DebugInformationSTLClassicV12_0StatusTarget LookAt
        {
            set { this.m_LookAt = value; }
            get { return this.m_LookAt; }
        }

        /// <summary>
        /// Returns the xml representation of the Debug Information.
        /// </summary>
        /// <param name="contentWriter">The content writer.</param>
        /// <exception cref="System.ArgumentNullException">contentWriter</exception>
        internal void GetXML(XmlWriter contentWriter)
        {
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }

            contentWriter.WriteStartElement("CopyInOutAddress");

            // Any negative address counts as unset and is not written. For example, CopyInSAC = -1
            // and CopyOutSAC = 12 writes only CopyOutSAC="12".
            if (this.CopyInSAC >= 0)
            {
                contentWriter.WriteAttributeString("CopyInSAC", XmlConvert.ToString(this.CopyInSAC));
            }

            if (this.CopyOutSAC >= 0)
            {
                contentWriter.WriteAttributeString("CopyOutSAC", XmlConvert.ToString(this.CopyOutSAC));
            }

            // Commas are removed from the enum text, so a combined flags value such as "A, B" is
            // written as "A B".
            contentWriter.WriteAttributeString("LookAt", this.LookAt.ToString().Replace(",", ""));

            contentWriter.WriteEndElement();
        }

        /// <summary>
        /// Load Debug Information from an xml representation.
        /// </summary>
        /// <param name="contentReader">The content reader.</param>
        /// <exception cref="System.ArgumentNullException">contentReader</exception>
        /// <exception cref="System.ArgumentException">contentReader is not positioned at the CopyInOutAddress node. - contentReader</exception>
        internal void SetXML(XmlReader contentReader)
        {
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }

            // The reader must be on the CopyInOutAddress start element, because the attributes are
            // read from the current node.
            if (contentReader.NodeType != XmlNodeType.Element || contentReader.Name != "CopyInOutAddress")
            {
                throw new ArgumentException("contentReader is not positioned at the CopyInOutAddress node.", "contentReader");
            }

            // Read attributes
            string attrValue = contentReader["CopyInSAC"];
            // A missing or empty attribute resets the field to -1 instead of keeping its earlier
            // value, so reusing an instance leaves nothing stale behind.
            if (!string.IsNullOrEmpty(attrValue))
            {
                // This uses the current culture and throws FormatException or OverflowException on
                // text that is not a valid int.
                this.CopyInSAC = int.Parse(attrValue);
            }
            else
            {
                this.CopyInSAC = -1;
            }

            attrValue = contentReader["CopyOutSAC"];
            if (!string.IsNullOrEmpty(attrValue))
            {
                this.CopyOutSAC = int.Parse(attrValue);
            }
            else
            {
                this.CopyOutSAC = -1;
            }

            // LookAt is required. Enum.Parse throws on a name it does not recognise.
            string lookAt = contentReader.GetAttribute("LookAt");
            if (string.IsNullOrEmpty(lookAt))
            {
                throw new DebugInformationException("'LookAt' Attribute can't be empty");
            }

            this.LookAt = (DebugInformationSTLClassicV12_0StatusTarget)Enum.Parse(typeof(DebugInformationSTLClassicV12_0StatusTarget), lookAt);

            // This moves past the element so the caller's loop sees the next sibling or the
            // parent's end tag. The element has to be empty, because any child content would be
            // read as the next node.
            contentReader.Read();
            contentReader.MoveToContent();
        }

        /// <summary>
        /// Checks if the debug information has the same contents than the passed one.
        /// </summary>
        /// <param name="copyInOutAddress">The copy in out address.</param>
        /// <returns>true if both debug informations have the same contents, otherwise false</returns>
        /// <exception cref="System.ArgumentNullException">copyInOutAddress</exception>
        internal bool IsContentEqual(CallParameterClassicCopyInOutAddressV12_0 copyInOutAddress)
        {
            if (copyInOutAddress == null)
            {
                throw new ArgumentNullException("copyInOutAddress");
            }

            // Equality covers all three fields, and LookAt is compared as an enum value.
            if ((copyInOutAddress.CopyInSAC != this.CopyInSAC)
             || (copyInOutAddress.CopyOutSAC != this.CopyOutSAC)
             || (copyInOutAddress.LookAt != this.LookAt))
            {
                return false;
            }

            return true;
        }
    }
}
