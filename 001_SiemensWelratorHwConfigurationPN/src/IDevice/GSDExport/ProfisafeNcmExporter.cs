using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using IPNSyntax = Siemens.Welrator.HwConfiguration.PNFunctions.Globals.Interfaces.IPNSyntax;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
  /// <summary>
  /// Handles the GSD export of the NCM failsafe specific parameters
  /// </summary>
  internal class ProfisafeNcmExporter : IFailsafeExporter
  {
    /// <summary>
    /// Representation class for a failsafe variable
    /// </summary>
    private class FailsafeVar
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="FailsafeVar"/> class.
      /// </summary>
      /// <param name="name">The failsafe variable name</param>
      /// <param name="value">The default value</param>
      /// <param name="minValue">The minimum value</param>
      /// <param name="maxValue">The maximum value</param>
      /// <param name="bitLength">The bit information</param>
      /// <param name="visible">flag if this variable is visible</param>
      /// <param name="changeable">flag if this variable is changeable</param>
      /// <param name="required">flag if this variable is required</param>
      public FailsafeVar(string name, uint value, uint minValue, uint maxValue, ushort bitLength, ushort bitpos,
        bool visible, bool changeable, bool required)
      {
        Name = name;
        Value = new KeyValuePair<uint, string>(value, value.ToString(CultureInfo.InvariantCulture));
        MinValue = new KeyValuePair<uint, string>(minValue, minValue.ToString(CultureInfo.InvariantCulture));
        MaxValue = new KeyValuePair<uint, string>(maxValue, maxValue.ToString(CultureInfo.InvariantCulture));
        BitLength = bitLength;
        BitPos = bitpos;
        AllowedValues = null;
        Visible = visible;
        Changeable = changeable;
        Required = required;
        IsEnumeration = false;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="FailsafeVar"/> class.
      /// </summary>
      /// <param name="name">The failsafe variable name</param>
      /// <param name="value">The default value</param>
      /// <param name="strValue">The string value of the default value</param>
      /// <param name="allowedValues">The dictionary of enumerated values (with string value)</param>
      /// <param name="bitLength">The bit information</param>
      /// <param name="visible">flag if this variable is visible</param>
      /// <param name="changeable">flag if this variable is changeable</param>
      /// <param name="required">flag if this variable is required</param>
      public FailsafeVar(string name, uint value, string strValue, Dictionary<uint, string> allowedValues,
        ushort bitLength, ushort bitpos, bool visible, bool changeable, bool required)
      {
        Name = name;
        Value = new KeyValuePair<uint, string>(value, strValue);
        AllowedValues = allowedValues;
        MinValue = new KeyValuePair<uint, string>(0, "0");
        MaxValue = new KeyValuePair<uint, string>(0, "0");
        BitLength = bitLength;
        BitPos = bitpos;
        Visible = visible;
        Changeable = changeable;
        Required = required;
        IsEnumeration = true;
      }

      /// <summary>
      /// Gets the name of the failsafe variable
      /// </summary>
      public string Name { get; }

      /// <summary>
      /// Gets or sets the value of the failsafe variable
      /// </summary>
      public KeyValuePair<uint, string> Value { get; set; }

      /// <summary>
      /// Gets the list of allowed values (if the variable is represented as enumeration)
      /// </summary>
      public Dictionary<uint, string> AllowedValues { get; }

      /// <summary>
      /// Gets a value indicating whether this instance is enumeration.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is enumeration; otherwise, <c>false</c>.
      /// </value>
      public bool IsEnumeration { get; }

      /// <summary>
      /// Gets a value indicating whether this instance is required.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is required; otherwise, <c>false</c>.
      /// </value>
      public bool Required { get; }

      /// <summary>
      /// Gets the minimum value for this value
      /// </summary>
      public KeyValuePair<uint, string> MinValue { get; }

      /// <summary>
      /// Gets the maximum value for this failsafe variable.
      /// </summary>
      public KeyValuePair<uint, string> MaxValue { get; }

      /// <summary>
      /// Gets a value indicating whether this instance is changeable.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is changeable; otherwise, <c>false</c>.
      /// </value>
      public bool Changeable { get; }

      /// <summary>
      /// Gets a value indicating whether this instance is visible.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
      /// </value>
      public bool Visible { get; }

      /// <summary>
      /// Gets the bit position.
      /// </summary>
      public uint BitPos { get; }

      /// <summary>
      /// Gets the number of bits (length) for this failsafe variable.
      /// </summary>
      /// <value>The bit length.</value>
      public ushort BitLength { get; }
    }

    /// <summary>
    /// Helper class to compute the CRC according to TORVORA specifications
    /// </summary>
    private static class CRC
    {
      /// <summary>
      /// Computes the CRC16 for the given byte array
      /// </summary>
      /// <param name="bytes">The given byte array.</param>
      /// <param name="startValue">The start value.</param>
      /// <returns>The computed CRC16.</returns>
      public static ushort ComputeCrc16(IEnumerable<byte> bytes, ushort startValue)
      {
        if (bytes == null)
        {
          throw new ArgumentNullException("bytes");
        }

        if (!bytes.Any())
        {
          return 0;
        }

        // The start value is returned unchanged only for non-empty input; empty input always gives
        // 0.
        ushort crc = startValue;
        const ushort constCrc = 0x4EAB;

        foreach (byte tempB in bytes)
        {
          byte b = tempB;

          // calculate CRC16
          for (int i = 0; i < 8; i++)
          {
            // Check received CRC bit with calculated CRC bit
            bool bitSet = (b & 0x80) != 0;
            // The register's top bit is compared with the incoming data bit before the shift, so
            // the data is processed MSB first.
            bool crcBitSet = (crc & 0x8000) != 0;

            // Shift Calculated CRC left by 1
            crc <<= 1;

            // if there is a bit difference then xor with hex value
            if (bitSet != crcBitSet)
            {
              crc ^= constCrc;
            }

            // Shift read byte left by 1 bit.
            b <<= 1;
          }
        }

        return crc;
      }
    }

    /// <summary>
    /// Contains all failsafe variables
    /// </summary>
    private Dictionary<string, FailsafeVar> m_FailSafeVariablesDict;

    
    /// <summary>
    /// Gets the fsa virt sub module.
    /// </summary>
    /// <value>The fsa virt sub module.</value>
    public IConfigBase FailsafeVirtSubModule { get; }

    /// <summary>
    /// The Length of trailing bytes
    /// </summary>
    private readonly int m_TrailingBytes = 4;

    /// <summary>
    /// the failsafe variables
    /// </summary>
    private IList<FailsafeVar> m_FailsafeVars;

    /// <summary>
    /// Gets a value indicating whether this instance is failsafe.
    /// </summary>
    /// <value><c>true</c> if this instance is failsafe; otherwise, <c>false</c>.</value>
    public bool IsFailsafe => true;

    /// <summary>
    /// gets the Calculation order for CRC calculation for failsafe param description
    /// </summary>
    private readonly List<string> m_ParamDescCalcOrder = new List<string>()
    {
        "F_Check_SeqNr", "F_Check_iPar", "F_SIL", "F_CRC_Length", "F_CRC_Seed", "F_Passivation", "F_Block_ID",
        "F_Par_Version", "F_Source_Add", "F_Dest_Add", "F_WD_Time", "F_iPar_CRC", "F_Par_CRC"
    };

    /// <summary>
    /// gets the Calculation order for CRC calculation for failsafe param crc
    /// </summary>
    private readonly IList<string> m_FparCrcCalcOrder = new[]
    {
        "F_iPar_CRC", "F_CRC_Seed", "F_CRC_Length", "F_SIL", "F_Check_iPar", "F_Check_SeqNr", "F_Par_Version",
        "F_Block_ID", "F_Passivation", "F_Source_Add", "F_Dest_Add", "F_WD_Time"
    };

    /// <summary>
    /// The input byte length
    /// </summary>
    private readonly int m_InputByteLength;

    /// <summary>
    /// The output byte length
    /// </summary>
    private readonly int m_OutputByteLength;

    /// <summary>
    /// The FUtilizer to access the failsafe functionalities.
    /// </summary>
    private IFUtilizer m_FUtilizer;

    /// <summary>
    /// Gets the FUtilizer Interface of HWCN to access the failsafe functions
    /// </summary>
    public IFUtilizer FUtilizer
    {
      get
      {
        if (m_FUtilizer == null)
        {
          // The loader is fetched on first use and cached; if loading fails this stays null and
          // the call is retried next time.
          var loader = FailsafeVirtSubModule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc;
          m_FUtilizer = loader?.Utilizer;
        }

        return m_FUtilizer;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProfisafeNcmExporter"/> class
    /// and calculates the required information out of the given VirtSubModule
    /// </summary>
    /// <param name="virtSubModule">The VirtSubModule to export</param>
    /// <param name="interfaceSubmodule">The interface submodule.</param>
    /// <param name="textList">TextList to add default entries.</param>
    public ProfisafeNcmExporter(IConfigBase virtSubModule, IConfigBase interfaceSubmodule, GsdTextList textList)
    {
      FailsafeVirtSubModule = virtSubModule;
      if (interfaceSubmodule != null)
      {
        // Default 4 when the attribute is absent; it also sets the trailer size written into data
        // item texts.
        m_TrailingBytes = Convert.ToInt32(interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", new AttributeAccessCode(), 4));
      }

      if (FailsafeVirtSubModule != null)
      {
        var attrCode = new AttributeAccessCode();
        if (virtSubModule.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", attrCode, 0) !=
            (int)IPNSyntax.AM_TYPE.SAFETY)
        {
          return;
        }

        InitFailsafeValues();

        // The safety trailer is taken off the address range; example: InAddressRange 12 with a
        // 4-byte trailer gives 8 Unsigned8 bit items.
        m_InputByteLength = virtSubModule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", attrCode.GetNew(), 0) - m_TrailingBytes;
        m_OutputByteLength = virtSubModule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", attrCode.GetNew(), 0) - m_TrailingBytes;

        AddTextListEntries(textList);
      }
    }

    /// <summary>
    /// Calculates the Crc for failsafe parameters.
    /// </summary>
    /// <returns>Returns the Crc of the failsafe parameters.</returns>
    private ushort CalculateFparaCrc()
    {
      // create byte array to compute
      var bytes = new List<byte>();
      // lastPos tracks the bit position of the last packed sub-byte field; -1 means the next
      // sub-byte field must open a fresh byte.
      int lastPos = -1;
      foreach (string key in m_FparCrcCalcOrder)
      {
        if (m_FailSafeVariablesDict.TryGetValue(key, out var failsafeVar))
        {
          ushort bitLength = failsafeVar.BitLength; // amount of bits required for that param
          ushort bitPos = (ushort)failsafeVar.BitPos;
          ushort requiredBytes = (ushort)Math.Ceiling(bitLength / 8.0); // amount of bytes required for that param

          string value = failsafeVar.Value.Value;
          if (failsafeVar.IsEnumeration)
          {
            value = Convert.ToString(failsafeVar.Value.Key, CultureInfo.InvariantCulture);
          }

          // convert value to number representation
          uint valueToConvert;
          if (uint.TryParse(value, out valueToConvert))
          {
            // F_CRC_Seed always enters this checksum as 0, whatever its stored value, so the 24/32
            // seed choice does not change F_Par_CRC.
            if (key.Equals("F_CRC_Seed"))
            {
              valueToConvert = 0;
            }

            if (bitLength < 8)
            {
              // A new byte is only started when this field does not fit below the previous one;
              // fields of less than 8 bits are expected in rising bit positions within one byte,
              // as F_Check_iPar (bit 1), F_SIL (bit 2), F_CRC_Length (bit 4) and F_CRC_Seed (bit
              // 6) are.
              if (bitPos + bitLength > lastPos)
              {
                // The first sub-byte field arrives with lastPos = -1, so a byte is always opened
                // before the OR below reads bytes[Count - 1].
                bytes.Add(0);
              }

              byte byteValue = unchecked((byte)(valueToConvert & 0xFF));
              // Example: F_SIL value 2 at bit position 2 becomes 0x08 and is ORed into the current
              // byte.
              byteValue = unchecked((byte)(byteValue << bitPos));

              bytes[bytes.Count - 1] = unchecked((byte)(byteValue | bytes[bytes.Count - 1]));

              lastPos = bitPos;
            }
            else
            {
              // add empty bytes
              for (int i = 0; i < requiredBytes; i++)
              {
                bytes.Add(0);
              }

              // add parameters in correct order (MSB, LSB, MSB, LSB,...)
              for (int i = requiredBytes - 1; i >= 0; i--)
              {
                byte byteValue = unchecked((byte)((valueToConvert >> (i * 8)) & 0xFF));

                bytes[bytes.Count - 1 - i] = byteValue;
              }

              // A whole-byte field closes the current byte, so a following sub-byte field starts a
              // new one.
              lastPos = -1;
            }
          }
        }
      }

      // F_Par_CRC has no entry in m_FparCrcCalcOrder, so the checksum never includes itself.
      return CRC.ComputeCrc16(bytes.ToArray(), 0);
    }

    /// <summary>
    /// Calculates the Crc for failsafe parameter description.
    /// </summary>
    /// <returns>Returns the Crc of the failsafe parameter description.</returns>
    private ushort CalculateFParamDescCrc()
    {
      Encoding encoding = Encoding.ASCII;

      var bytes = new List<byte>();
      foreach (string key in m_ParamDescCalcOrder)
      {
        // Only visible variables contribute; F_Check_iPar is invisible and never enters this
        // checksum.
        if (m_FailSafeVariablesDict.TryGetValue(key, out var failsafeVar) &&
            failsafeVar.Visible)
        {
          var strBytes = new List<byte>();

          // add parameter name
          byte[] paraNameInBytes = encoding.GetBytes(failsafeVar.Name);
          strBytes.AddRange(paraNameInBytes);

          ushort bitLength = failsafeVar.BitLength; // amount of bits required for that param

          // add supported types
          if (bitLength < 8)
          {
            strBytes.Add(0); // bit
          }
          else if (bitLength == 8)
          {
            strBytes.Add(1); // uint8
          }
          else if (bitLength == 16)
          {
            strBytes.Add(2); // uint16
          }
          else if (bitLength == 32)
          {
            strBytes.Add(3); // uint32
          }

          // The type code and bit position are single bytes; a bit length other than less than 8,
          // 8, 16 or 32 adds no type byte.
          strBytes.Add((byte)failsafeVar.BitPos);
          if (!failsafeVar.IsEnumeration)
          {
            // add default value in correct order(MSB, LSB)
            ushort size = 2; // 2 Byte = 16 bit
            if (bitLength >= 32)
            {
              size = 4; // 4 Byte = 32 bit
            }

            // These values are added LSB first (startsWithHighByte false), unlike the MSB-first
            // packing in CalculateFparaCrc.
            AddBytes(strBytes, size, failsafeVar.Value.Key, false);

            // add minimum value, maximum value and step size in correct order(MSB, LSB)
            AddBytes(strBytes, size, failsafeVar.MinValue.Key, false);

            AddBytes(strBytes, size, failsafeVar.MaxValue.Key, false);
          }
          

          // add enumerated values
          else
          {
            // add default value in correct order(MSB, LSB)
            AddBytes(strBytes, 2, failsafeVar.Value.Key, false);

            // Dictionary key order is insertion order here, and it decides the byte sequence and
            // therefore the checksum.
            foreach (uint allowedValue in failsafeVar.AllowedValues.Keys)
            {
              // special case if only one element in the dictionary (required for F_iPar_CRC)
              if (failsafeVar.AllowedValues.Keys.Count == 1)
              {
                AddBytes(strBytes, 2, allowedValue, false);
                AddBytes(strBytes, 2, allowedValue, false);
              }
              else
              {
                string requiredVal = failsafeVar.AllowedValues[allowedValue];
                paraNameInBytes = encoding.GetBytes(requiredVal);
                strBytes.AddRange(paraNameInBytes);

                // add possible value
                AddBytes(strBytes, 2, allowedValue, false);
              }
            }
          }
         
          bytes.AddRange(strBytes);
        }
      }

      return CRC.ComputeCrc16(bytes.ToArray(), 0);
    }
    
    /// <summary>
    /// Initializes all failsafe variables
    /// </summary>
    private void InitFailsafeValues()
    { 
      // maps the failsafe variables with its value.
      m_FailSafeVariablesDict = new Dictionary<string, FailsafeVar>();
      m_FailSafeVariablesDict.Add("F_Check_iPar",new FailsafeVar("F_Check_iPar", 0, "NoCheck", new Dictionary<uint, string>() {{0, "NoCheck"}}, 1, 1, false, false, true));
      m_FailSafeVariablesDict.Add("F_SIL", new FailsafeVar("F_SIL", 2, "SIL3", new Dictionary<uint, string>() {{2, "SIL3"}}, 2, 2, true, true, true));
      // The trailer length selects the CRC variant: 5 or more bytes gives a 4-byte CRC with a
      // 24/32 seed and adds F_Passivation; otherwise a 3-byte CRC with a 16 seed is used.
      if (m_TrailingBytes >= 5)
      {
        m_FailSafeVariablesDict.Add("F_CRC_Length", new FailsafeVar("F_CRC_Length", 2, "4-Byte-CRC", new Dictionary<uint, string>() {{2, "4-Byte-CRC" }}, 2, 4, true, false, true));
        m_FailSafeVariablesDict.Add("F_CRC_Seed", new FailsafeVar("F_CRC_Seed", 1, "CRC-Seed24/32", new Dictionary<uint, string>() {{ 1, "CRC-Seed24/32" }}, 1, 6, true, false, true));
        m_FailSafeVariablesDict.Add("F_Passivation", new FailsafeVar("F_Passivation", 0, "Device/Module", new Dictionary<uint, string>() {{ 0, "Device/Module" }}, 1, 0, true, false, true));
      }
      else
      {
        m_FailSafeVariablesDict.Add("F_CRC_Length", new FailsafeVar("F_CRC_Length", 0, "3-Byte-CRC", new Dictionary<uint, string>() {{0, "3-Byte-CRC" }}, 2, 4, true, false, true));
        m_FailSafeVariablesDict.Add("F_CRC_Seed", new FailsafeVar("F_CRC_Seed", 0, "CRC-Seed16", new Dictionary<uint, string>() {{ 0, "CRC-Seed16" }}, 1, 6, true, false, true));
        // This removal changes the shared order list in place, so the method must run only once
        // per instance.
        m_ParamDescCalcOrder.Remove("F_CRC_Seed");
      }
      m_FailSafeVariablesDict.Add("F_Block_ID", new FailsafeVar("F_Block_ID", 1, 0, 7, 3, 3, true, false, true));
      m_FailSafeVariablesDict.Add("F_Par_Version", new FailsafeVar("F_Par_Version", 1, 1, 1, 2, 6, true, false, true));
      m_FailSafeVariablesDict.Add("F_Source_Add", new FailsafeVar("F_Source_Add", 1, 1, 65534, 16, 0, true, true, true));
      m_FailSafeVariablesDict.Add("F_Dest_Add", new FailsafeVar("F_Dest_Add", 1, 1, 65534, 16, 0, true, true, true));
      m_FailSafeVariablesDict.Add("F_WD_Time", new FailsafeVar("F_WD_Time", 150, 1, 10000, 16, 0, true, true, true));
      // This value is only a placeholder and is overwritten by the computed CRC below.
      m_FailSafeVariablesDict.Add("F_Par_CRC", new FailsafeVar("F_Par_CRC", 0x7B7F, 0, 65535, 16, 0, true, true, true));
      m_FailSafeVariablesDict.Add("F_iPar_CRC", new FailsafeVar("F_iPar_CRC", 0, 0, uint.MaxValue, 32, 0, true, true, false));

      // This must run after every variable is added, because missing keys are skipped silently and
      // would change the CRC.
      ushort crc = CalculateFparaCrc();
      m_FailSafeVariablesDict["F_Par_CRC"].Value = new KeyValuePair<uint, string>(crc, crc.ToString(CultureInfo.InvariantCulture));
      // all failsafe vars which should be exported according to the iPar_CRC calculation order
      m_FailsafeVars = new List<FailsafeVar>();
      foreach (var kvp in m_FailSafeVariablesDict)
      {
        // With a 4-byte trailer, F_CRC_Seed counts towards F_Par_CRC but is not exported.
        if (m_TrailingBytes != 4 || !kvp.Key.Equals("F_CRC_Seed"))
        {
          m_FailsafeVars.Add(kvp.Value);
        }
      }
    }

    /// <summary>
    /// Exports the GSDML representation of the F_Parameter 100 description
    /// record data data items into the GSD file.
    /// </summary>
    /// <param name="writer">The write to the GSD file.</param>
    public void ExportFailsafeParameters(XmlTextWriter writer)
    {
      if (!IsFailsafe)
      {
        return;
      }

      writer.WriteStartElement("RecordDataList");

      writer.WriteStartElement("F_ParameterRecordDataItem");
      // Index "100" is the F_Parameters record; F_ParamDescCRC must be computed from the same
      // variable set as the child elements written below.
      writer.WriteAttributeString("F_SupportedParameters", "F_iPar_CRC");

      ushort crc = CalculateFParamDescCrc();
      writer.WriteAttributeString("F_ParamDescCRC", Convert.ToString(crc, CultureInfo.InvariantCulture));
      // index "100" corresponds to parameter "F_Parameters"
      writer.WriteAttributeString("Index", "100");
      
      foreach (FailsafeVar failsafeVar in m_FailsafeVars)
      {
        // export visible variables and all required ones
        if (failsafeVar.Visible || failsafeVar.Required)
        {
          writer.WriteStartElement(failsafeVar.Name);

          writer.WriteAttributeString("DefaultValue", failsafeVar.Value.Value);
          writer.WriteAttributeString(
            "Changeable", Convert.ToString(failsafeVar.Changeable, CultureInfo.InvariantCulture).ToLowerInvariant());
          writer.WriteAttributeString(
            "Visible", Convert.ToString(failsafeVar.Visible, CultureInfo.InvariantCulture).ToLowerInvariant());
          if (failsafeVar.IsEnumeration)
          {
            var sb = new StringBuilder();
            foreach (uint key in failsafeVar.AllowedValues.Keys)
            {
              sb.Append(failsafeVar.AllowedValues[key]);
              sb.Append(" ");
            }

            writer.WriteAttributeString("AllowedValues", sb.ToString().Trim());
          }
          else if (failsafeVar.MinValue.Key == failsafeVar.MaxValue.Key)
          {
            writer.WriteAttributeString("AllowedValues", string.Format(CultureInfo.InvariantCulture, "{0}", failsafeVar.MinValue.Key));
          }
          else
          {
            writer.WriteAttributeString("AllowedValues", string.Format(CultureInfo.InvariantCulture, "{0}..{1}", failsafeVar.MinValue.Key, failsafeVar.MaxValue.Key));
          }

          writer.WriteEndElement();
        }
      }

      writer.WriteEndElement();

      writer.WriteEndElement();
    }

    /// <summary>
    /// Exports the GSDML representation of the input data items into the GSD file.
    /// </summary>
    /// <param name="writer">The write to the GSD file.</param>
    public void ExportInputDataItems(XmlTextWriter writer)
    {
      ExportDataItems(writer, (int)IPNSyntax.GSDML_IO_TYPE.IN);
    }

    /// <summary>
    /// Exports the GSDML representation of the output data items into the GSD file.
    /// </summary>
    /// <param name="writer">The write to the GSD file.</param>
    public void ExportOutputDataItems(XmlTextWriter writer)
    {
      ExportDataItems(writer, (int)IPNSyntax.GSDML_IO_TYPE.OUT);
    }

    /// <summary>
    /// Exports the GSDML representation of the io data attributes into the GSD file.
    /// </summary>
    /// <param name="writer">The write to the GSD file.</param>
    public void ExportIoDataAttributes(XmlTextWriter writer)
    {
      if (IsFailsafe)
      {
        bool checkThrc;
        uint structDescCrc = FUtilizer.Crc.ComputeCrc7(
          FailsafeVirtSubModule, 0, out checkThrc);

        writer.WriteAttributeString("F_IO_StructureDescCRC", Convert.ToString(structDescCrc, CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Exports the data items into GSD file.
    /// </summary>
    /// <param name="writer">The writer to the GSD file.</param>
    /// <param name="iotype">The iotype.</param>
    private void ExportDataItems(XmlWriter writer, int iotype)
    {
      // One bit-usable Unsigned8 item per payload byte, followed by a single trailer item named
      // after the trailer length.
      for (int i = 0; i < (iotype == (int)IPNSyntax.GSDML_IO_TYPE.IN ? m_InputByteLength : m_OutputByteLength); i++)
      {
        WriteDataItem(writer, string.Empty, true, iotype);
      }

      WriteDataItem(writer, string.Format(CultureInfo.InvariantCulture, "F_MessageTrailer{0}Byte", m_TrailingBytes), false, iotype);
    }

    /// <summary>
    /// Writes the GSDML representation of a DataItem.
    /// </summary>
    /// <param name="writer">The writer to the GSD file.</param>
    /// <param name="dataType">The data type.</param>
    /// <param name="useAsBits">if set to <c>true</c> [use as bits].</param>
    /// <param name="ioType">Type of the io.</param>
    private static void WriteDataItem(XmlWriter writer, string dataType, bool useAsBits, int ioType)
    {
      writer.WriteStartElement("DataItem");
      writer.WriteAttributeString("DataType", string.IsNullOrEmpty(dataType) ? "Unsigned8" : dataType);
      if (useAsBits)
      {
        writer.WriteAttributeString("UseAsBits", "true");
      }

      string textId = "TOK_" + (ioType == (int)IPNSyntax.GSDML_IO_TYPE.IN ? "Input" : "Output") + "_DataItem_PS_Safety";
      // Payload items (empty data type) use the DI/DO text ids; the trailer uses the Safety id,
      // and these must match AddTextListEntries.
      if (string.IsNullOrEmpty(dataType))
      {
        textId = "TOK_" + (ioType == (int)IPNSyntax.GSDML_IO_TYPE.IN ? "Input" : "Output") + "_DataItem_PS_" + (ioType == (int)IPNSyntax.GSDML_IO_TYPE.IN ? "DI" : "DO");
      }

      writer.WriteAttributeString("TextId", textId);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Adds all required text list entries.
    /// </summary>
    private void AddTextListEntries(GsdTextList textList)
    {
      textList.AddText("TOK_Output_DataItem_PS_Safety", $"PS Output Trailer {m_TrailingBytes} bytes");
      textList.AddText("TOK_Input_DataItem_PS_Safety", $"PS Input Trailer {m_TrailingBytes} bytes");
      textList.AddText("TOK_Input_DataItem_PS_DI", "PS Input 8 bool channels");
      textList.AddText("TOK_Output_DataItem_PS_DO", "PS Output 8 bool channels");
    }

    /// <summary>
    /// Converts the given value into the according byte representation.
    /// </summary>
    /// <param name="byteList">The byte list.</param>
    /// <param name="size">The size.</param>
    /// <param name="val">The value to convert.</param>
    /// <param name="startsWithHighByte">if set to <see langword="true"/> [starts with high byte].</param>
    internal static void AddBytes(ICollection<byte> byteList, ushort size, uint val, bool startsWithHighByte)
    {
      if (startsWithHighByte)
      {
        for (int i = size - 1; i >= 0; i--)
        {
          byte byteValue = unchecked((byte)((val >> (i * 8)) & 0xFF));
          byteList.Add(byteValue);
        }
      }
      else
      {
        // add in reverse order, LSB first
        for (int i = 0; i <= size - 1; i++)
        {
          byte byteValue = unchecked((byte)((val >> (i * 8)) & 0xFF));
          byteList.Add(byteValue);
        }
      }
    }
  }
}
