namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Contains information about a call parameter.
    /// </summary>
    internal class DebugInformationCallParameterClassicV12_0
    {
        /// <summary>
        /// Specifies the number of the parameter (negative value indicates the block parameter). For calls of UDTs this is a byte address.
        /// </summary>
        private uint m_ParamNo;
        /// <summary>
        /// Specifies the operand type of the parameter.
        /// </summary>
        private DebugInformationOperandTypeV12_0 m_Type = DebugInformationOperandTypeV12_0.Undef;
        /// <summary>
        /// Contains additional copy in instructions if a parameter is represented by the accumulator 1.
        /// </summary>
        private CallParameterClassicCopyInOutAddressV12_0[] m_CopyAddress;
        /// <summary>
        /// Contains a reference to the operand in the TP table.
        /// </summary>
        private CallParameterClassicRefAddressV12_0 m_ParamRefAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInformationCallParameterClassicV12_0" /> class.
        /// </summary>
        public DebugInformationCallParameterClassicV12_0() : this(0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInformationCallParameterClassicV12_0" /> class.
        /// </summary>
        /// <param name="paramNo">The param no.</param>
        public DebugInformationCallParameterClassicV12_0(uint paramNo)
        {
            // CopyAddress and ParamRefAddress stay null until set. GetXML and IsContentEqual treat
            // null as absent.
            m_ParamNo = paramNo;
            m_CopyAddress = null;
            m_ParamRefAddress = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInformationCallParameterClassicV12_0" /> class.
        /// Copy constructor.
        /// </summary>
        /// <param name="parameterDIItem">The parameter DI item.</param>
        /// <exception cref="System.ArgumentNullException">parameterDIItem</exception>
        public DebugInformationCallParameterClassicV12_0(IParameterDIItem parameterDIItem)
        {
            if (parameterDIItem == null)
            {
                throw new ArgumentNullException("parameterDIItem");
            }

            // An empty source array leaves CopyAddress null rather than empty, so both cases
            // serialize the same way.
            if (parameterDIItem.CopyAddress != null && parameterDIItem.CopyAddress.Length != 0)
            {
                this.m_CopyAddress = new CallParameterClassicCopyInOutAddressV12_0[parameterDIItem.CopyAddress.Length];
                for (int i = 0; i < parameterDIItem.CopyAddress.Length; i++)
                {
                    m_CopyAddress[i] = new CallParameterClassicCopyInOutAddressV12_0(parameterDIItem.CopyAddress[i]);
                }
            }
            this.m_ParamNo = parameterDIItem.ParamNo;
            // The operand type is converted into the V12_0 enum rather than stored as the source
            // type.
            this.m_Type = new DebugInformationOperandTypeConverterV12_0().ConvertOperandTypeToDebugInformationOperandType(parameterDIItem.Type);

            if (parameterDIItem.ParamRefAddress != null)
            {
                this.m_ParamRefAddress = new CallParameterClassicRefAddressV12_0(parameterDIItem.ParamRefAddress);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInformationCallParameterClassicV12_0" /> class.
        /// Copy constructor for the debug information.
        /// </summary>
        /// <param name="callParameterDI">The call parameter DI.</param>
        /// <exception cref="System.ArgumentNullException">callParameterDI</exception>
        public DebugInformationCallParameterClassicV12_0(DebugInformationCallParameterClassicV12_0 callParameterDI)
        {
            if (callParameterDI == null)
            {
                throw new ArgumentNullException("callParameterDI");
            }
            this.m_ParamNo = callParameterDI.m_ParamNo;
            this.m_Type = callParameterDI.Type;

            // A deep copy: every CopyInOutAddress and the RefAddress are cloned, so changing the
            // copy does not change the source.
            if (callParameterDI.m_CopyAddress != null && callParameterDI.m_CopyAddress.Length != 0)
            {
                this.m_CopyAddress = new CallParameterClassicCopyInOutAddressV12_0[callParameterDI.m_CopyAddress.Length];

                for (int i = 0; i < callParameterDI.m_CopyAddress.Length; i++)
                {
                    m_CopyAddress[i] = new CallParameterClassicCopyInOutAddressV12_0(callParameterDI.m_CopyAddress[i]);
                }
            }
            if (callParameterDI.m_ParamRefAddress != null)
            {
                this.m_ParamRefAddress = new CallParameterClassicRefAddressV12_0(callParameterDI.m_ParamRefAddress);
            }
        }

        /// <summary>
        /// Returns the xml representation of the Debug Information.
        /// with param node name "Param"
        /// </summary>
        /// <param name="contentWriter">The content writer.</param>
        /// <exception cref="System.ArgumentNullException">contentWriter</exception>
        internal void GetXML(XmlWriter contentWriter)
        {
            GetXML(contentWriter, "Param");
        }

        /// <summary>
        /// Returns the xml representation of the Debug Information.
        /// </summary>
        /// <param name="contentWriter">The content writer.</param>
        /// <param name="nodeName">Name of the node.</param>
        /// <exception cref="System.ArgumentNullException">contentWriter</exception>
        internal void GetXML(XmlWriter contentWriter, string nodeName)
        {
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }

            // The element name depends on the caller. SetXML accepts either "Param" or
            // "OperandParam".
            contentWriter.WriteStartElement(nodeName);

            // Content of the xml
            contentWriter.WriteAttributeString("ParamNum", XmlConvert.ToString(this.ParamNo));
            if (this.Type != DebugInformationOperandTypeV12_0.Undef)
            {
                contentWriter.WriteAttributeString("Type", this.Type.ToString());
            }

            // Write sub structures
            if (this.CopyAddress != null && this.CopyAddress.Length != 0)
            {
                // CopyInOutAddress children are written before RefAddress, and SetXML depends on
                // that order.
                for (int i = 0; i < this.CopyAddress.Length; i++)
                {
                    this.CopyAddress[i].GetXML(contentWriter);
                }
            }

            if (ParamRefAddress != null)
            {
                this.ParamRefAddress.GetXML(contentWriter);
            }

            contentWriter.WriteEndElement();
        }

        /// <summary>
        /// Load Debug Information from an xml representation.
        /// </summary>
        /// <param name="contentReader">The content reader.</param>
        /// <exception cref="System.ArgumentNullException">contentReader</exception>
        /// <exception cref="System.ArgumentException">contentReader has to be positioned at the Param node. - contentReader</exception>
        internal void SetXML(XmlReader contentReader)
        {
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }
            // Test for start element -> since 2.1 we also can read a param element with "OperandParam"
            if (contentReader.NodeType != XmlNodeType.Element
                || (contentReader.Name != "Param" && contentReader.Name != "OperandParam"))
            {
                throw new ArgumentException("contentReader has to be positioned at the Param node.", "contentReader");
            }

            // Read attributes
            string attrValue = contentReader["ParamNum"];
            if (!string.IsNullOrEmpty(attrValue))
            {
                // A missing ParamNum keeps the current value. A negative number in the text makes
                // uint.Parse throw.
                this.ParamNo = uint.Parse(attrValue);
            }

            attrValue = contentReader["Type"];
            if (!string.IsNullOrEmpty(attrValue) && Enum.IsDefined(typeof(DebugInformationOperandTypeV12_0), attrValue))
            {
                this.Type = (DebugInformationOperandTypeV12_0)Enum.Parse(typeof(DebugInformationOperandTypeV12_0), attrValue, true);
            }

            // An empty element has no children, so CopyAddress and ParamRefAddress keep their
            // current values.
            if (contentReader.IsEmptyElement)
            {
                contentReader.Read();
                contentReader.MoveToContent();
                return;
            }
            else
            {
                contentReader.Read();
                contentReader.MoveToContent();

                // A non-empty element must begin with CopyInOutAddress children or with a
                // RefAddress.
                if (contentReader.Name == "CopyInOutAddress")
                {
                    List<CallParameterClassicCopyInOutAddressV12_0> instructions = new List<CallParameterClassicCopyInOutAddressV12_0>();

                    // Each SetXML call moves the reader past one child, which is what lets this
                    // loop make progress.
                    while (contentReader.NodeType == XmlNodeType.Element && contentReader.Name == "CopyInOutAddress")
                    {
                        // Parse one copy in out
                        CallParameterClassicCopyInOutAddressV12_0 copyInOut = new CallParameterClassicCopyInOutAddressV12_0();
                        copyInOut.SetXML(contentReader);

                        instructions.Add(copyInOut);
                    }

                    this.CopyAddress = instructions.ToArray();
                }
                else if (contentReader.Name != "RefAddress")
                {
                    throw new DebugInformationException("Tag 'CopyInOutAddress' expected");
                }

                if (contentReader.Name == "RefAddress")
                {
                    this.ParamRefAddress = new CallParameterClassicRefAddressV12_0();
                    this.ParamRefAddress.SetXML(contentReader);
                }

                // This requires the end tag of this element next. Any child other than the
                // expected ones causes an XmlException.
                contentReader.ReadEndElement();
                contentReader.MoveToContent();
            }
        }

        /// <summary>
        /// Checks if the debug information has the same contents than the passed one.
        /// </summary>
        /// <param name="debugInformationCallParameterClassic">The debug information call parameter classic.</param>
        /// <returns>true if both debug informations have the same contents, otherwise false</returns>
        /// <exception cref="System.ArgumentNullException">debugInformationCallParameterClassic</exception>
        internal bool IsContentEqual(DebugInformationCallParameterClassicV12_0 debugInformationCallParameterClassic)
        {
            if (debugInformationCallParameterClassic == null)
            {
                throw new ArgumentNullException("debugInformationCallParameterClassic");
            }

            if (debugInformationCallParameterClassic.ParamNo != this.ParamNo)
            {
                return false;
            }
            if (debugInformationCallParameterClassic.Type != Type)
            {
                return false;
            }
            // When either side is null, both must be null to be equal.
            if (debugInformationCallParameterClassic.ParamRefAddress == null || this.ParamRefAddress == null)
            {
                if (debugInformationCallParameterClassic.ParamRefAddress != this.ParamRefAddress)
                {
                    return false;
                }
            }
            else if (!debugInformationCallParameterClassic.ParamRefAddress.IsContentEqual(this.ParamRefAddress))
            {
                return false;
            }

            // A null array and an empty array count as different, although the copy constructors
            // turn an empty source into null.
            if (debugInformationCallParameterClassic.CopyAddress == null && this.CopyAddress != null)
            {
                return false;
            }
            else if (debugInformationCallParameterClassic.CopyAddress != null && this.CopyAddress == null)
            {
                return false;

            }
            else if (debugInformationCallParameterClassic.CopyAddress != null && this.CopyAddress != null)
            {
                if (debugInformationCallParameterClassic.CopyAddress.Length != this.CopyAddress.Length)
                {
                    return false;
                }
                // Copy entries are compared in order, position by position.
                for (int i = 0; i < this.CopyAddress.Length; i++)
                {
                    if (!debugInformationCallParameterClassic.CopyAddress[i].IsContentEqual(this.CopyAddress[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// specifies the number of the parameter (negative value indicates the block parameter). For calls of UDTs this is a byte address.
        /// </summary>
        public uint ParamNo
        {
            set { this.m_ParamNo = value; }
            get { return this.m_ParamNo; }
        }

        /// <summary>
        /// Specifies the operand type of the parameter.
        /// </summary>
        public DebugInformationOperandTypeV12_0 Type
        {
            set { this.m_Type = value; }
            get { return this.m_Type; }
        }

        /// <summary>
        /// Contains additional copy in instructions if a parameter is represented by the accumulator 1.
        /// </summary>
        public CallParameterClassicCopyInOutAddressV12_0[] CopyAddress
        {
            set { this.m_CopyAddress = value; }
            get { return this.m_CopyAddress; }
        }

        /// <summary>
        /// Contains a reference to the operand in the TP table.
        /// </summary>
        public CallParameterClassicRefAddressV12_0 ParamRefAddress
        {
            set { this.m_ParamRefAddress = value; }
            get { return this.m_ParamRefAddress; }
        }

        /// <summary>
        /// Method to get the access range of one parameter.
        /// </summary>
        /// <returns>The TypeClass</returns>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetOperandType()
        {
            // Does not get range from ParamRefAddress instead this->type is used because of Array support

            TypeClass operandType = TypeClass.Undef;

            // Undef is returned directly, without going through the converter.
            if (this.Type != DebugInformationOperandTypeV12_0.Undef)
            {
                operandType = new DebugInformationOperandTypeConverterV12_0().ConvertDebugInformationOperandTypeToOperandType(this.Type);
            }

            return operandType;
        }

        /// <summary>
        /// Method to set the access range of one parameter.
        /// </summary>
        /// <param name="operandType">Type of the operand.</param>
        public void SetOperandType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            // Undef is mapped directly and skips the converter.
            if (operandType == TypeClass.Undef)
            {
                this.Type = DebugInformationOperandTypeV12_0.Undef;
                return;
            }

            this.Type = new DebugInformationOperandTypeConverterV12_0().ConvertOperandTypeToDebugInformationOperandType(operandType);
        }
    }
}
