using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Opns.ObjectModel.Interface.StructureDescAttributes;
using Siemens.Welrator.HwConfiguration.Basics.HwObject;
using Siemens.Welrator.HwConfiguration.Basics.Network;
using Siemens.Welrator.HwConfiguration.Basics.Network.AttributeDefinitions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.HwObject.Device;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Welrator.HwConfiguration.IntItf.DG;
using Siemens.Welrator.PN.HwConfiguration.Network.Device;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Class to export Failsafe file to the GSDML
    /// </summary>
    internal class FailsafeExporter : IFailsafeExporter
    {
        #region members

        /// <summary>
        /// The failsafe module
        /// </summary>
        private IConfigBase m_FailsafeModule;

        /// <summary>
        /// Indicates that the module contains failsafe submodules
        /// </summary>
        private bool m_IsFailsafe;

        /// <summary>
        /// The F_IO_StructureDescVersion of the module
        /// </summary>
        private readonly uint m_StructureDescVersion;

        /// <summary>
        /// The F_IO_StructureDescCRC of the module
        /// </summary>
        private readonly uint m_StructureDescCRC;

        /// <summary>
        /// The F_ParamDescCRC of the module
        /// </summary>
        private readonly uint m_ParamDescCRC;

        /// <summary>
        /// The dataset index of the F-Submodule
        /// </summary>
        private readonly uint m_FDatasetIndex;

        /// <summary>
        /// The list containing the failsafe variables
        /// </summary>
        private IList<FailsafeVar> m_FailsafeVars = new List<FailsafeVar>();

        /// <summary>
        /// The list of p. senders with 16-Bit granularity
        /// Represents the Length attribute for {Input,Output}Channels found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsChannelsInt = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of p. senders with 32-Bit granularity
        /// Represents the Length attribute for {Input,Output}Channels_D_Int found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsChannelsDInt = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of p. senders with 8-Bit granularity
        /// Represents the Length attribute for {Input,Output}ChannelsBoolMax found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsChannelsBoolMax = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of p. senders of type Float32
        /// Represents the Length attribute for {Input,Output}ChannelsReal found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsChannelsReal = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of 2 Byte composite substitute values
        /// Represents the Length attribute for {Input,Output}Bytes_U8_U8 found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsBytesU8U8 = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of 5 Byte composite substitute values
        /// Represents the Length attribute for {Input,Output}BytesComposite found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        private readonly ulong[] m_PsBytesComposite = new ulong[] { 0, 0 };

        /// <summary>
        /// The list of number of F-Marker (MessageTrailer)
        /// Represents the Length attribute for {Input,Output}MessageTrailer found in the GSDML-Schema ProfileSafety.xsd
        /// </summary>
        /// Only F-Marker (MessageTrailer) values of one byte are allowed
        private readonly ulong[] m_MessageTrailer = new ulong[] { 0, 0 };
        #endregion

        /// <summary>
        /// Indicates whether the module contains vendor-specific failsafe subslots
        /// </summary>
        public bool IsFailsafe
        {
            get { return m_IsFailsafe; }
        }

        /// <summary>
        /// FailsafeExporter constructor
        /// </summary>
        /// <param name="module">the module</param>
        public FailsafeExporter(IConfigBase module)
        {
            m_FailsafeModule = module;

            if (null != m_FailsafeModule)
            {
                // check if the module contains failsafe config values
                AttributeAccessCode _code = new AttributeAccessCode();
                // Bit value 16 of DeviceItemFeatures marks a module with failsafe config values.
                // If the attribute cannot be read, the default 0 leaves the exporter non-failsafe
                // and every export method writes nothing.
                if ((module.AttributeAccess.GetAnyAttribute<long>("DeviceItemFeatures", _code, 0) & 16L) > 0)
                {
                    m_IsFailsafe = true;
                    // fill failsafe values list
                    InitFailsafeValues();
                    foreach (FailsafeVar _var in m_FailsafeVars)
                    {
                        if (_var.IsEnumeration)
                        {
                            FillEnumerationVariable(m_FailsafeModule, _var);
                        }
                        else
                        {
                            FillNumericVariable(m_FailsafeModule, _var);
                        }
                    }

                    // The index is always written as 0 in the F_ParameterRecordDataItem.
                    m_FDatasetIndex = 0;
                    // input side
                    m_PsChannelsInt[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputChannelsInt", _code.GetNew(), 0);
                    m_PsChannelsDInt[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputChannels_D_Int", _code.GetNew(), 0);
                    m_PsChannelsBoolMax[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputChannelsBoolMax", _code.GetNew(), 0);
                    m_PsChannelsReal[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputChannelsReal", _code.GetNew(), 0);
                    m_PsBytesU8U8[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputBytes_U8_U8", _code.GetNew(), 0);
                    m_PsBytesComposite[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSInputBytesComposite", _code.GetNew(), 0);
                    // The same MessageTrailerBytes attribute is read for both sides, so input and
                    // output always get the same trailer length.
                    m_MessageTrailer[0] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "MessageTrailerBytes", _code.GetNew(), 0);

                    // output side
                    m_PsChannelsInt[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputChannelsInt", _code.GetNew(), 0);
                    m_PsChannelsDInt[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputChannels_D_Int", _code.GetNew(), 0);
                    // The output side reads CountPSOutputChannelsBool, without the Max suffix used
                    // on the input side.
                    m_PsChannelsBoolMax[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputChannelsBool", _code.GetNew(), 0);
                    m_PsChannelsReal[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputChannelsReal", _code.GetNew(), 0);
                    m_PsBytesU8U8[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputBytes_U8_U8", _code.GetNew(), 0);
                    m_PsBytesComposite[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "CountPSOutputBytesComposite", _code.GetNew(), 0);
                    m_MessageTrailer[1] = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "MessageTrailerBytes", _code.GetNew(), 0);
                    m_StructureDescVersion = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "F_IO_StructureDescVersion", _code.GetNew(), 0);
                    m_StructureDescCRC = module.AttributeAccess.GetAnyAttribute<uint>("Failsafe_" + "F_IO_StructureDescCRC", _code.GetNew(), 0);
                    // This must run after the fill loop, because the CRC reads Visible, Value,
                    // MinValue, MaxValue and AllowedValues as they were read from the module, not
                    // the defaults set in InitFailsafeValues.
                    m_ParamDescCRC = this.CalculateFParamDescCrc();
                }
            }
        }

        /// <summary>
        /// Exports the vendor-specific failsafe values to the GSDML
        /// </summary>
        /// <param name="writer">the XMLTextWriter</param>
        public void ExportFailsafeParameters(XmlTextWriter writer)
        {
            if (!m_IsFailsafe)
            {
                return;
            }
            writer.WriteStartElement("RecordDataList");
            writer.WriteStartElement("F_ParameterRecordDataItem");
            writer.WriteAttributeString("F_ParamDescCRC", Convert.ToString(m_ParamDescCRC));
            writer.WriteAttributeString("Index", Convert.ToString(m_FDatasetIndex));
            foreach (FailsafeVar _var in m_FailsafeVars)
            {
                // A variable that is neither visible nor required is not written. F_iPar_CRC is
                // the only one created not required, so it appears only when visible.
                if (_var.Visible || _var.Required)
                {
                    writer.WriteStartElement(_var.Name);
                    writer.WriteAttributeString("DefaultValue", _var.Value.Value);
                    writer.WriteAttributeString("Changeable", Convert.ToString(_var.Changeable).ToLowerInvariant());
                    writer.WriteAttributeString("Visible", Convert.ToString(_var.Visible).ToLowerInvariant());

                    if (_var.IsEnumeration)
                    {
                        StringBuilder _allowedValuesString = new StringBuilder();
                        // Values are listed in dictionary order, separated by spaces. The trailing
                        // space is removed by Trim.
                        foreach (uint _n in _var.AllowedValues.Keys)
                        {
                            _allowedValuesString.Append(_var.AllowedValues[_n]);
                            _allowedValuesString.Append(" ");
                        }
                        writer.WriteAttributeString("AllowedValues", _allowedValuesString.ToString().Trim());
                    }
                    else if (_var.MinValue.Key == _var.MaxValue.Key)
                    {
                        writer.WriteAttributeString("AllowedValues", String.Format("{0}", _var.MinValue.Key));
                    }
                    else
                    {
                        writer.WriteAttributeString("AllowedValues", String.Format("{0}..{1}", _var.MinValue.Key, _var.MaxValue.Key));
                    }
                    writer.WriteEndElement();
                }
            }
            // This closes F_ParameterRecordDataItem, and the next line closes RecordDataList.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Exports the input data items for the vendor-specific failsafe sub-module to the GSDML
        /// </summary>
        /// <param name="writer">the XMLTextWriter</param>
        public void ExportInputDataItems(XmlTextWriter writer)
        {
            ExportDataItems(writer, 0);
        }

        /// <summary>
        /// Exports the output data items for the vendor-specific failsafe sub-module to the GSDML
        /// </summary>
        /// <param name="writer">the XMLTextWriter</param>
        public void ExportOutputDataItems(XmlTextWriter writer)
        {
            ExportDataItems(writer, 1);
        }

        /// <summary>
        /// This writes attributes into the element the caller has open, so it must be called before
        /// any child element of that element is written.
        /// </summary>
        public void ExportIoDataAttributes(XmlTextWriter writer)
        {
            if (m_IsFailsafe)
            {
                writer.WriteAttributeString("F_IO_StructureDescVersion", Convert.ToString(m_StructureDescVersion));
                writer.WriteAttributeString("F_IO_StructureDescCRC", Convert.ToString(m_StructureDescCRC));
            }
        }

        /// <summary>
        /// iotype 0 selects the input side and 1 the output side of the two-element count arrays.
        /// The order of the DataItems set here is the data layout written to the file.
        /// </summary>
        private void ExportDataItems(XmlWriter writer, ulong iotype)
        {
            // first add composite variables
            for (ulong _i = 0; _i < m_PsBytesComposite[iotype] / 5; _i++)
            {
                WriteDataItem(writer, "Float32+Unsigned8", false);
            }

            // then add u8_u8 variables
            for (ulong _i = 0; _i < m_PsBytesU8U8[iotype] / 2; _i++)
            {
                WriteDataItem(writer, "Unsigned8+Unsigned8", false);
            }

            //then boolean variables
            if (m_PsChannelsBoolMax[iotype] > 0)
            {
                // The count is in bits. A multiple of 16 is written as Unsigned16 words; otherwise
                // whole bytes are written. For example 24 gives 3 Unsigned8 items, and any bits
                // beyond a whole byte are dropped.
                if (m_PsChannelsBoolMax[iotype] % 16 == 0)
                {
                    for (ulong _i = 0, _count = m_PsChannelsBoolMax[iotype] / 16; _i < _count; _i++)
                    {
                        WriteDataItem(writer, "Unsigned16", true);
                    }
                }
                else
                {
                    for (ulong _i = 0, _count = m_PsChannelsBoolMax[iotype] / 8; _i < _count; _i++)
                    {
                        WriteDataItem(writer, "Unsigned8", true);
                    }
                }
            }

            // add Int16s
            for (ulong _i = 0; _i < m_PsChannelsInt[iotype]; _i++)
            {
                WriteDataItem(writer, "Integer16", false);
            }

            // add Int32s
            for (ulong _i = 0; _i < m_PsChannelsDInt[iotype]; _i++)
            {
                WriteDataItem(writer, "Integer32", false);
            }

            // add Float32s
            for (ulong _i = 0; _i < m_PsChannelsReal[iotype]; _i++)
            {
                WriteDataItem(writer, "Float32", false);
            }
            if (m_MessageTrailer[iotype] > 0)
            {
                // The trailer length goes into the type name; for example 4 gives
                // F_MessageTrailer4Byte.
                WriteDataItem(writer, String.Format("F_MessageTrailer{0}Byte", m_MessageTrailer[iotype]), false);
            }
        }

        /// <summary>
        /// Writes a data item as xml into the Profile XML
        /// </summary>
        /// <param name="writer">Profile xml writer</param>
        /// <param name="dataType">Data type of the data item</param>
        /// <param name="useAsBits">Switch that enables the UseAsBits attribute of the DataItem element</param>
        private static void WriteDataItem(XmlWriter writer, String dataType, bool useAsBits)
        {
            writer.WriteStartElement("DataItem");
            writer.WriteAttributeString("DataType", dataType);
            if (useAsBits)
            {
                writer.WriteAttributeString("UseAsBits", "true");
            }
            // Every DataItem gets the same text id.
            writer.WriteAttributeString("TextId", "EmptyString");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Initializes the necessary failsafe metadata (default values, min, max, text)
        /// </summary>
        private void InitFailsafeValues()
        {
            // Enumeration entries take the bit position as their fifth argument and always get
            // BitLength 1. Numeric entries pass bit length, then bit position. BitPos is cast to
            // one byte in the CRC.
            m_FailsafeVars.Add(new FailsafeVar("F_Check_iPar", 0, "NoCheck", null, (ushort)1, false, false, true));
            m_FailsafeVars.Add(new FailsafeVar("F_SIL", 2, "SIL3", null, (ushort)2, true, true, true));
            m_FailsafeVars.Add(new FailsafeVar("F_CRC_Length", 0, "3-Byte-CRC", null, (ushort)4, false, false, true));
            m_FailsafeVars.Add(new FailsafeVar("F_Block_ID", 0, 0, 7, (ushort)3, (ushort)3, true, false, true));
            m_FailsafeVars.Add(new FailsafeVar("F_Par_Version", 1, 1, 1, (ushort)2, (ushort)6, true, false, true));
            m_FailsafeVars.Add(new FailsafeVar("F_Source_Add", 1, 1, 65534, (ushort)16, (ushort)0, true, true, true));
            m_FailsafeVars.Add(new FailsafeVar("F_Dest_Add", 1, 1, 65534, (ushort)16, (ushort)0, true, true, true));
            m_FailsafeVars.Add(new FailsafeVar("F_WD_Time", 150, 1, 65535, (ushort)16, (ushort)0, true, true, true));
            m_FailsafeVars.Add(new FailsafeVar("F_Par_CRC", 53356, 0, 65535, (ushort)16, (ushort)0, true, true, true));
            // This is created invisible and not required, so it is skipped by both the export and
            // the CRC unless VALIDITY makes it visible.
            m_FailsafeVars.Add(new FailsafeVar("F_iPar_CRC", 0, 0, uint.MaxValue, (ushort)32, (ushort)0, true, true, false));
        }

        /// <summary>
        /// Fills the fields of a numeric FailsafeVar object by reading the metadata of the failsafe vars.
        /// </summary>
        /// <param name="module">the module containing the failsafe parameters</param>
        /// <param name="failsafeVar">the failsafe var (if it's numeric)</param>
        private void FillNumericVariable(IConfigBase module, FailsafeVar failsafeVar)
        {
            String strAttr = "Failsafe_" + failsafeVar.Name;
            AttributeAccessCode _code = new AttributeAccessCode();

            // Each attribute is applied only when its read succeeds. Otherwise the default from
            // InitFailsafeValues is kept for that field.
            uint _value = module.AttributeAccess.GetAnyAttribute<uint>(strAttr, _code, 0);
            if (_code.IsOkay)
            {
                failsafeVar.Value = new KeyValuePair<uint, string>(_value, Convert.ToString(_value));
            }

            ICompositeAttribute _ca_min = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/MIN_VALUE", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                // ToUInt32 throws if the attribute text is not an unsigned number within 32 bits.
                failsafeVar.MinValue = new KeyValuePair<uint, string>(Convert.ToUInt32(_ca_min.Value), _ca_min.Value);
            }

            ICompositeAttribute _ca_max = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/MAX_VALUE", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                failsafeVar.MaxValue = new KeyValuePair<uint, string>(Convert.ToUInt32(_ca_max.Value), _ca_max.Value);
            }

            ICompositeAttribute _ca_handling = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/HANDLING", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                // Only F_Block_ID takes Changeable from HANDLING. Every other numeric variable
                // keeps the flag it was given in InitFailsafeValues.
                if (failsafeVar.Name == "F_Block_ID")
                {
                    if (_ca_handling.Value.Contains("WRITE"))
                    {
                        failsafeVar.Changeable = true;
                    }
                    else
                    {
                        failsafeVar.Changeable = false;
                    }
                }
            }

            ICompositeAttribute _ca_validity = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/VALIDITY", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                if (_ca_validity.Value == "TRUE")
                {
                    failsafeVar.Visible = true;
                }
                else
                {
                    failsafeVar.Visible = false;
                }
            }

            // rewrite F_Par_CRC to be "changeable" and "visible"
            if (failsafeVar.Name == "F_Par_CRC")
            {
                failsafeVar.Changeable = true;
                failsafeVar.Visible = true;
            }
        }

        private void FillEnumerationVariable(IConfigBase module, FailsafeVar failsafeVar)
        {
            String strAttr = "Failsafe_" + failsafeVar.Name;
            AttributeAccessCode _code = new AttributeAccessCode();

            uint _val = module.AttributeAccess.GetAnyAttribute<uint>(strAttr, _code, 0);
            var _dict = new Dictionary<uint, string>();

            string _enumAttrName = String.Format("Xdd:{0}/Enumerated", strAttr);
            AttributeAccessCode _enumAttrCode = new AttributeAccessCode();
            ICompositeAttribute _ca_v = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(_enumAttrName, _enumAttrCode, null);

            // The children are read only when the Enumerated attribute itself could be read.
            if (_enumAttrCode.IsOkay)
            {
                foreach (ICompositeAttribute _child in _ca_v.Children)
                {
                    string _enumDescAttrName = "Xdd:" + strAttr + "/Enumerated(" + _child.Value + ")/DESCRIPTION";
                    ICompositeAttribute _desc = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(_enumDescAttrName, _code.GetNew(), null);
                    if (_code.IsOkay)
                    {
                        // Parse throws if a child value is not a decimal number. A duplicate key
                        // makes Dictionary.Add throw. If no key matches the configured value,
                        // Value keeps its default from InitFailsafeValues.
                        uint _key = UInt32.Parse(_child.Value);
                        if (_val == _key)
                        {
                            failsafeVar.Value = new KeyValuePair<uint, string>(_val, _desc.Value);
                        }
                        _dict.Add(_key, _desc.Value);
                    }
                }
            }
            // This is set even when nothing could be read. The dictionary is then empty, so the
            // export writes an empty AllowedValues attribute and the CRC adds no entries.
            failsafeVar.AllowedValues = _dict;

            ICompositeAttribute _ca_handling = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/HANDLING", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                // For F_CRC_Length, F_CRC_Seed and F_Passivation the Changeable flag from
                // InitFailsafeValues is kept, whatever HANDLING says.
                if ((failsafeVar.Name == "F_CRC_Length" || failsafeVar.Name == "F_CRC_Seed" || failsafeVar.Name == "F_Passivation") == false)
                {
                    if (_ca_handling.Value.Contains("WRITE"))
                    {
                        failsafeVar.Changeable = true;
                    }
                    else
                    {
                        failsafeVar.Changeable = false;
                    }
                }
            }

            ICompositeAttribute _ca_validity = module.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + strAttr + "/VALIDITY", _code.GetNew(), null);
            if (_code.IsOkay)
            {
                // For F_CRC_Seed and F_Passivation the Visible flag is never taken from VALIDITY.
                if ((failsafeVar.Name == "F_CRC_Seed" || failsafeVar.Name == "F_Passivation") == false)
                {
                    if (_ca_validity.Value == "TRUE")
                    {
                        failsafeVar.Visible = true;
                    }
                    else
                    {
                        failsafeVar.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the F_ParamDescCRC value.
        /// </summary>
        /// <returns>The CRC value over the metadata (IO name, bit pos, bit length, min, max, value) in 32 bit representation</returns>
        private uint CalculateFParamDescCrc()
        {
            // The CRC covers only variables whose Visible flag is set after the fill step, so
            // changing a VALIDITY attribute or the visibility overrides changes F_ParamDescCRC.
            // The bytes of each variable are fed in the order of m_FailsafeVars, so reordering
            // InitFailsafeValues also changes the result.
            var _crc = new Crc16();

            // define the encoding of the strings
            var _encoding = Encoding.ASCII;

            foreach (FailsafeVar _failsafeVar in m_FailsafeVars)
            {
                if (_failsafeVar.Visible)
                {
                    //bytes are processed in this order
                    var _bytesOrdered = new List<byte>();

                    // add the name bytes
                    var _nameBytes = _encoding.GetBytes(_failsafeVar.Name);

                    _bytesOrdered.AddRange(_nameBytes);

                    // add the bit length
                    var _bitLength = _failsafeVar.BitLength;
                    // Only bit lengths below 8, or exactly 8, 16 or 32, add a type byte. Any other
                    // length adds none, which shifts the following bytes and so changes the CRC.
                    if (_bitLength < 8)
                    {
                        _bytesOrdered.Add(0); // representing Bit enum
                    }
                    else if (_bitLength == 8)
                    {
                        _bytesOrdered.Add(1); // representing BitArea enum
                    }
                    else if (_bitLength == 16)
                    {
                        _bytesOrdered.Add(2); // representing Unsigned16 enum
                    }
                    else if (_bitLength == 32)
                    {
                        _bytesOrdered.Add(3); // representing Unsigned32 enum
                    }
                    // add the bit pos
                    _bytesOrdered.Add((byte)_failsafeVar.BitPos);

                    if (!_failsafeVar.IsEnumeration)
                    {
                        ushort _size = 2;
                        // Numeric values are written in 2 bytes, or in 4 bytes from 32 bits up.
                        // For example F_WD_Time = 150 with range 1..65535 becomes 96 00 01 00 FF
                        // FF, low byte first.
                        if (_bitLength >= 32)
                        {
                            _size = 4;
                        }
                        // only for non-enumeration vars use min/max
                        AddBytes(_bytesOrdered, _size, _failsafeVar.Value.Key, false);
                        AddBytes(_bytesOrdered, _size, _failsafeVar.MinValue.Key, false);
                        AddBytes(_bytesOrdered, _size, _failsafeVar.MaxValue.Key, false);
                    }
                    else
                    {
                        // add the variable value
                        AddBytes(_bytesOrdered, 2, _failsafeVar.Value.Key, false);
                        // add text and value for this enumeration type
                        foreach (uint _n in _failsafeVar.AllowedValues.Keys)
                        {
                            // With a single enumeration entry its key is written twice and no text
                            // is written. With several entries each description text comes before
                            // its key.
                            if (_failsafeVar.AllowedValues.Keys.Count == 1)
                            {
                                // no text if only one enumeration values
                                AddBytes(_bytesOrdered, 2, _n, false);
                                AddBytes(_bytesOrdered, 2, _n, false);
                            }
                            else
                            {
                                // add text
                                string _text = _failsafeVar.AllowedValues[_n];
                                _nameBytes = _encoding.GetBytes(_text);
                                _bytesOrdered.AddRange(_nameBytes);
                                AddBytes(_bytesOrdered, 2, _n, false);
                            }
                        }
                    }

                    // update CRC
                    _crc.UpdateChecksum(_bytesOrdered.ToArray());
                }
            }

            return _crc.FinishChecksum();
        }

        /// <summary>
        /// AddBytes Overload
        /// </summary>
        /// <param name="byteList">the list the bytes are appended to</param>
        /// <param name="size">the number of bytes to append</param>
        /// <param name="val">the value to split into bytes</param>
        /// <param name="startsWithHighByte">true to append the highest byte first</param>
        internal static void AddBytes(ICollection<byte> byteList, ushort size, uint val, bool startsWithHighByte)
        {
            if (startsWithHighByte)
            {
                // With high byte first, size 2 and value 0x1234 give 12 34. The other branch gives
                // 34 12. Bytes of val beyond size are dropped.
                for (int _i = size - 1; _i >= 0; _i--)
                {
                    byte _b = (byte)((val >> (_i * 8)) & 0xFF); //extract corresponding byte through shifting bytes from right hand side and cutting off all bits but the lowest byte
                    byteList.Add(_b);
                }
            }
            else
            {
                for (int _i = 0; _i <= size - 1; _i++)
                {
                    byte _b = (byte)((val >> (_i * 8)) & 0xFF); //extract corresponding byte through shifting bytes from right hand side and cutting off all bits but the lowest byte
                    byteList.Add(_b);
                }
            }
        }

        /// <summary>
        /// Represents a single failsafe variable with metadata (default values, min, max, text)
        /// </summary>
        private class FailsafeVar
        {
            /// <summary>
            /// the variable name
            /// </summary>
            public string Name;

            /// <summary>
            /// default value
            /// </summary>
            public KeyValuePair<uint, string> Value;

            /// <summary>
            /// Description of enumeration value indexes (null if Value is numeric)
            /// </summary>
            public Dictionary<uint, string> AllowedValues;

            /// <summary>
            /// flag
            /// </summary>
            public bool IsEnumeration;

            /// <summary>
            /// flag
            /// </summary>
            public bool Required;

            /// <summary>
            /// minimum value
            /// </summary>
            public KeyValuePair<uint, string> MinValue;

            /// <summary>
            /// maximum value
            /// </summary>
            public KeyValuePair<uint, string> MaxValue;

            /// <summary>
            /// flag: changeable
            /// </summary>
            public bool Changeable;

            /// <summary>
            /// flag: visible
            /// </summary>
            public bool Visible;

            /// <summary>
            /// the bit position of the data item element of the var
            /// </summary>
            public uint BitPos;

            /// <summary>
            /// the bit length of the data item element of the var
            /// </summary>
            public ushort BitLength;

            /// <summary>
            /// Constructor for numerical failsafe variable
            /// </summary>
            /// <param name="name">the name of the variable</param>
            /// <param name="value">the default value</param>
            /// <param name="minValue">the minimum value</param>
            /// <param name="maxValue">the maximum value</param>
            /// <param name="bitLength">the bit length</param>
            /// <param name="bitpos">the bit position</param>
            /// <param name="visible">visible flag</param>
            /// <param name="changeable">changeable flag</param>
            /// <param name="required">required flag</param>
            public FailsafeVar(string name, uint value, uint minValue, uint maxValue, ushort bitLength, ushort bitpos, bool visible, bool changeable, bool required)
            {
                this.Name = name;
                this.Value = new KeyValuePair<uint, string>(value, Convert.ToString(value));
                this.MinValue = new KeyValuePair<uint, string>(minValue, Convert.ToString(minValue));
                this.MaxValue = new KeyValuePair<uint, string>(maxValue, Convert.ToString(maxValue));
                this.BitLength = bitLength;
                this.BitPos = bitpos;
                this.AllowedValues = null;
                this.Visible = visible;
                this.Changeable = changeable;
                this.Required = required;
                this.IsEnumeration = false;
            }

            /// <summary>
            /// Constructor for enumeration failsafe variable
            /// </summary>
            /// <param name="name">The name of the variable</param>
            /// <param name="value">The default value</param>
            /// <param name="strValue">The string representation for the value</param>
            /// <param name="allowedValues">The allowed values for this enumeration variable</param>
            public FailsafeVar(string name, uint value, string strValue, Dictionary<uint, string> allowedValues, ushort bitpos, bool visible, bool changeable, bool required)
            {
                // Min and max are fixed at 0, and the CRC never reads them for enumerations.
                this.Name = name;
                this.Value = new KeyValuePair<uint, string>(value, strValue);
                this.BitLength = 1;
                this.AllowedValues = allowedValues;
                this.MinValue = new KeyValuePair<uint, string>(0, "0");
                this.MaxValue = new KeyValuePair<uint, string>(0, "0");
                this.BitPos = bitpos;
                this.Visible = visible;
                this.Changeable = changeable;
                this.Required = required;
                this.IsEnumeration = true;
            }
        }

    }
}
