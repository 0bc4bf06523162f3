using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  /// <summary>
  /// Represents the class for the attributes of an assembler instruction. An instance of this class is good for import and export.
  /// </summary>
  public class InstructionAttributesOpns : GeneralAttributesOpns
  {
    /// <summary>
    /// Represents the name of the instruction.
    /// </summary>
    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Gets a value indicating whether the instruction name is defined.
    /// </summary>
    ///
    /// <value>
    /// A value of <c>true</c> if is name defined; otherwise, <c>false</c>.
    /// </value>
    public bool IsNameDefined
    {
      get
      {
        return !string.IsNullOrEmpty(Name);
      }
    }

    /// <summary>
    /// Represents the version of the instruction which is a simple string where its elements are separate by dot.
    /// </summary>
    public string Version
    {
      get;
      set;
    }

    /// <summary>
    /// Gets a value indicating whether the version of the instruction is defined.
    /// </summary>
    ///
    /// <value>
    /// A value of <c>true</c> if is version defined; otherwise, <c>false</c>.
    /// </value>
    public bool IsVersionDefined
    {
      get
      {
        return !string.IsNullOrEmpty(Version);
      }
    }

    /// <summary>
    /// Import a new instance of the class <c>InstructionAttributesOpns</c> from an xml reader.
    /// </summary>
    ///
    /// <param name="xmlReader">
    /// [in] XML reader to be used for import. The reader must be positioned on the element where the import shall start.
    /// </param>
    /// <param name="parentUId">
    /// [in] The parent UID.
    /// </param>
    ///
    /// <returns>
    /// The new instance of the class <c>InstructionAttributesOpns</c>
    /// </returns>
    public static InstructionAttributesOpns ImportWithInstance(XmlReader xmlReader, string parentUId)
    {
      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      var attributes = new InstructionAttributesOpns();

      bool isUIdDefined = false;
      int uId = 0;
      // Reads the UID attribute through the base class; isUIdDefined and uId come back through the
      // ref arguments and start as false and 0.
      GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUIdDefined, ref uId);

      // Once this element has its own UID, it replaces the parent UID, so name check errors point
      // at this instruction rather than its parent.
      if (isUIdDefined)
      {
        parentUId = uId.ToString();
      }

      attributes.IsUIdDefined = isUIdDefined;
      attributes.UId = uId;
      // GetAttribute returns null when the attribute is absent, so Name and Version may both be
      // null here.
      attributes.Name = xmlReader.GetAttribute("Name");
      attributes.Version = xmlReader.GetAttribute("Version");


      // The name is checked even when it is null or empty; what that does is left to CheckForName.
      OpnsStaticHelper.CheckForName(attributes.Name, "Name", "Instruction", parentUId);

      return attributes;
    }

    internal static InstructionAttributesOpns Fill(IInstructionDataEOM instructionData, bool isMultiInstance = false)
    {
      if (instructionData == null)
      {
        throw new ArgumentNullException("instructionData");
      }
      InstructionAttributesOpns attributesOpns = new InstructionAttributesOpns();
      attributesOpns.Name = instructionData.Name;
      // A null version leaves Version null, so Export writes no Version attribute.
      if (instructionData.Version != null)
      {
        // Trim removes every leading and trailing 'V', so "V1.2" becomes "1.2" and "VV1.2V" also
        // becomes "1.2".
        var restr = instructionData.Version.Trim(new[] { 'V' });
        // The dot is unescaped and matches any character, so "1x2" passes as well as "1.2"; digits
        // are required at both ends.
        string pattern = "^[0-9]+(.[0-9]+)*$";
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(pattern);
        // A version that does not match is dropped without error, and Version stays null.
        if (reg.IsMatch(restr))
        {
          attributesOpns.Version = restr;
        }
      }

      return attributesOpns;
    }

    /// <summary>
    /// act as a friend method for the class <c>InstructionAttributesOpns</c>
    /// </summary>
    public static void Export(XmlWriter xmlWriter, InstructionAttributesOpns attributes)
    {
      if (xmlWriter == null)
      {
        throw new ArgumentNullException("xmlWriter");
      }

      if (attributes == null)
      {
        throw new ArgumentNullException("attributes");
      }

      // Attributes are written only when set, so a null or empty Name or Version leaves the
      // attribute out of the XML.
      if (attributes.IsNameDefined)
      {
        xmlWriter.WriteAttributeString("Name", attributes.Name);
      }

      if (attributes.IsVersionDefined)
      {
        xmlWriter.WriteAttributeString("Version", attributes.Version);
      }

      // The UID is written after Name and Version, so the attribute order in the output is Name,
      // Version, UID.
      GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
    }

    /// <summary>
    /// Import information from the xml stream wrapped by the <paramref name="xmlReader"/> and store them in this instance of <c>InstructionAttributesOpns</c>.
    /// </summary>
    ///
    /// <param name="xmlReader">
    /// [in] XML reader to be used for import. The reader must be positioned on the element where the import shall start.
    /// </param>
    /// <param name="parentUId">
    /// [in] The parent UID.
    /// </param>
    public override void Import(XmlReader xmlReader, string parentUId)
    {
      // Reads into a temporary instance and then copies it over, so this instance is left
      // unchanged if the name check throws.
      InstructionAttributesOpns opns = InstructionAttributesOpns.ImportWithInstance(xmlReader, parentUId);
      this.UId = opns.UId;
      this.IsUIdDefined = opns.IsUIdDefined;
      this.Name = opns.Name;
      this.Version = opns.Version;
    }

    /// <summary>
    /// Export to the xml stream wrapped by the <paramref name="xmlWriter"/> the information to store in this instance of <c>InstructionAttributesOpns</c>.
    /// </summary><param name="xmlWriter">
    /// [in] XML writer used for export.
    /// </param><param name="flags">
    /// [in] Flags influencing the export.
    /// </param>
    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      InstructionAttributesOpns.Export(xmlWriter, this);
    }

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"/>, is equal to this instance.
    /// </summary>
    ///
    /// <returns>
    /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    ///
    /// <param name="other">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
    /// <param name="isImport">if set to <c>true</c> [is import].</param>
    public override bool Equals(object other, bool isImport)
    {
      var opns = other as InstructionAttributesOpns;
      if (opns == null)
      {
        return false;
      }

      // Strings are compared by value with ordinal rules, so null and empty count as different
      // names. The isImport argument has no effect here.
      var res = this.Name == opns.Name;

      res &= this.IsUIdDefined == opns.IsUIdDefined;
      res &= this.UId == opns.UId;
      res &= this.Version == opns.Version;

      return res;
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    ///
    /// <returns>
    /// A new <c>InstructionAttributesOpns</c> instance whose contents is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
      return new InstructionAttributesOpns(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAttributesOpns"/> class.
    /// </summary>
    public InstructionAttributesOpns()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="name">
    /// [in] Instruction name.
    /// </param>
    public InstructionAttributesOpns(string name)
    {
      this.Name = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="name">
    /// [in] Instruction name.
    /// </param>
    /// <param name="version">
    /// [in] Instruction version.
    /// </param>
    /// <param name="uID">
    /// [in] Instruction UID.
    /// </param>
    public InstructionAttributesOpns(string name, string version, int uID) : this(name)
    {
      this.Version = version;
      this.UId = uID;
      this.IsUIdDefined = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="name">
    /// [in] Instruction name.
    /// </param>
    /// <param name="uID">
    /// [in] Instruction UID.
    /// </param>
    public InstructionAttributesOpns(string name, int uID)
    {
      this.Name = name;
      this.UId = uID;
      this.IsUIdDefined = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="attributes">
    /// [in] Instruction attributes.
    /// </param>
    public InstructionAttributesOpns(InstructionAttributesOpns attributes) : base(attributes)
    {
      if (attributes == null)
      {
        throw new ArgumentNullException("attributes");
      }

      // The base constructor runs first and copies the shared attributes, so the null check here
      // comes too late to stop a null from reaching the base.
      this.Name = attributes.Name;
      this.Version = attributes.Version;
    }
  }
}
