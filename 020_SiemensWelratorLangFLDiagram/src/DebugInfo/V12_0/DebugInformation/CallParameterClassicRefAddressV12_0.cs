namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    using System;
    using System.Xml;
    using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
    using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
    using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;

    /// <summary>
    /// Provides information about an reference operand.
    /// </summary>
    public class CallParameterClassicRefAddressV12_0
    {
        /// <summary>
        /// Address range
        /// </summary>
        private OperandRange m_Range;
        /// <summary>
        /// Specified the width of an operand ( bit, byte, word, ...).
        /// </summary>
        private OperandWidth m_Width;
        /// <summary>
        /// The byte address.
        /// </summary>
        private ushort m_Byte;
        /// <summary>
        /// The bit address.
        /// </summary>
        private ushort m_Bit;
        /// <summary>
        /// The Id of the reference in the TP-Table. It can be used to access the type information of dynamic operands.
        /// </summary>
        private int m_RefId;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CallParameterClassicRefAddressV12_0()
        {
            // Undef and zero stand for unset. GetXML leaves out Undef Range and Width and a RefId
            // of 0, but it always writes Byte and Bit.
            m_Range = OperandRange.Undef;
            m_Width = OperandWidth.Undef;
            m_Byte = 0;
            m_Bit = 0;
            m_RefId = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="refId">The reference id.</param>
        public CallParameterClassicRefAddressV12_0(int refId)
        {
            m_Range = OperandRange.Undef;
            m_Width = OperandWidth.Undef;
            m_Byte = 0;
            m_Bit = 0;
            // A reference that carries only a RefId leaves the address fields at Undef and 0.
            m_RefId = refId;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="range">Addres range.</param>
        /// <param name="width">The Address width.</param>
        /// <param name="byteValue">The Byte Address</param>
        /// <param name="bitValue">The Bit Address.</param>
        public CallParameterClassicRefAddressV12_0(OperandRange range, OperandWidth width, ushort byteValue, ushort bitValue)
        {
            m_Range = range;
            m_Width = width;
            m_Byte = byteValue;
            m_Bit = bitValue;
            // An explicit address carries no RefId, so RefId is 0 and is not written to XML.
            m_RefId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallParameterClassicRefAddressV12_0" /> class.
        /// </summary>
        /// <param name="refAddress">The ref address.</param>
        /// <exception cref="System.ArgumentNullException">refAddress</exception>
        public CallParameterClassicRefAddressV12_0(CallParameterClassicRefAddressV12_0 refAddress)
        {
            if (refAddress == null)
            {
                throw new ArgumentNullException("refAddress");
            }

            this.m_Bit = refAddress.m_Bit;
            this.m_Byte = refAddress.m_Byte;
            this.m_Range = refAddress.m_Range;
            this.m_RefId = refAddress.m_RefId;
            this.m_Width = refAddress.m_Width;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallParameterClassicRefAddressV12_0" /> class.
        /// </summary>
        /// <param name="refAddress">The ref address.</param>
        /// <exception cref="System.ArgumentNullException">refAddress</exception>
        public CallParameterClassicRefAddressV12_0(IRefAddress refAddress)
        {
            if (refAddress == null)
            {
                throw new ArgumentNullException("refAddress");
            }

            this.m_Bit = refAddress.Bit;
            this.m_Byte = refAddress.Byte;
            this.m_Range = refAddress.Range;
            this.m_RefId = refAddress.RefId;
            this.m_Width = refAddress.Width;
        }

        /// <summary>
        /// Property to specify the Range.
        /// </summary>
        public OperandRange Range
        {
            set { this.m_Range = value; }
            get { return this.m_Range; }
        }

        /// <summary>
        /// Property to the width.
        /// </summary>
        public OperandWidth Width
        {
            set { this.m_Width = value; }
            get { return this.m_Width; }
        }

        /// <summary>
        /// Property to specify the byte address of the operand.
        /// </summary>
        public ushort Byte
        {
            set { this.m_Byte = value; }
            get { return this.m_Byte; }
        }

        /// <summary>
        /// Property to specify the bit address.
        /// </summary>
        public ushort Bit
        {
            set { this.m_Bit = value; }
            get { return this.m_Bit; }
        }

        /// <summary>
        /// Property to specify the S7 reference Id.
        /// </summary>
        public int RefId
        {
            set { this.m_RefId = value; }
            get { return this.m_RefId; }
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

            contentWriter.WriteStartElement("RefAddress");

            if (this.Range != OperandRange.Undef)
            {
                contentWriter.WriteAttributeString("Range", this.Range.ToString());
            }

            if (this.Width != OperandWidth.Undef)
            {
                contentWriter.WriteAttributeString("Width", this.Width.ToString());
            }

            // Byte and Bit are ushort, so this test always passes and both attributes are always
            // written, including when they are 0.
            if (this.Byte >= 0)
            {
                contentWriter.WriteAttributeString("AddressByte", XmlConvert.ToString(this.Byte));
            }

            if (this.Bit >= 0)
            {
                contentWriter.WriteAttributeString("AddressBit", XmlConvert.ToString(this.Bit));
            }

            // RefId 0 is treated as no reference. Negative ids are still written.
            if (this.RefId != 0)
            {
                contentWriter.WriteAttributeString("RefId", this.RefId.ToString());
            }

            contentWriter.WriteEndElement();
        }

        /// <summary>
        /// Load Debug Information from an xml representation.
        /// </summary>
        /// <param name="contentReader">The content reader.</param>
        /// <exception cref="System.ArgumentNullException">contentReader</exception>
        /// <exception cref="System.ArgumentException">contentReader is not positioned at the RefAddress node. - contentReader</exception>
        internal void SetXML(XmlReader contentReader)
        {
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }

            if (contentReader.NodeType != XmlNodeType.Element || contentReader.Name != "RefAddress")
            {
                throw new ArgumentException("contentReader is not positioned at the RefAddress node.", "contentReader");
            }

            // Read attributes
            string attrValue = contentReader["Range"];
            // Enum.IsDefined is case-sensitive and accepts numeric strings only when the value is
            // defined. Unknown text is skipped without error, and the field keeps its current
            // value.
            if (!string.IsNullOrEmpty(attrValue) && Enum.IsDefined(typeof(OperandRange), attrValue))
            {
                this.Range = (OperandRange)Enum.Parse(typeof(OperandRange), attrValue, true);
            }

            attrValue = contentReader["Width"];
            if (!string.IsNullOrEmpty(attrValue) && Enum.IsDefined(typeof(OperandWidth), attrValue))
            {
                this.Width = (OperandWidth)Enum.Parse(typeof(OperandWidth), attrValue, true);
            }

            attrValue = contentReader["AddressByte"];
            // A missing attribute keeps the current value, which is 0 on a new instance. Text that
            // is not a valid ushort, such as "70000", throws.
            if (!string.IsNullOrEmpty(attrValue))
            {
                this.Byte = ushort.Parse(attrValue);
            }

            attrValue = contentReader["AddressBit"];
            if (!string.IsNullOrEmpty(attrValue))
            {
                this.Bit = ushort.Parse(attrValue);
            }

            attrValue = contentReader["RefId"];
            if (!string.IsNullOrEmpty(attrValue))
            {
                this.RefId = int.Parse(attrValue);
            }

            // This advances past the element. RefAddress is expected to be empty, like
            // CopyInOutAddress.
            contentReader.Read();
            contentReader.MoveToContent();
        }

        /// <summary>
        /// Checks if the debug information has the same contents than the passed one.
        /// </summary>
        /// <param name="refAddress">The ref address.</param>
        /// <returns>true if both debug informations have the same contents, otherwise false</returns>
        /// <exception cref="System.ArgumentNullException">refAddress</exception>
        internal bool IsContentEqual(CallParameterClassicRefAddressV12_0 refAddress)
        {
            if (refAddress == null)
            {
                throw new ArgumentNullException("refAddress");
            }

            // All five fields must match, and RefId takes part in the comparison even when an
            // address is set.
            if ((refAddress.Bit != this.Bit)
                || (refAddress.Byte != this.Byte)
                || (refAddress.Range != this.Range)
                || (refAddress.RefId != this.RefId)
                || (refAddress.Width != this.Width))
            {
                return false;
            }
            return true;
        }
    }
}
