using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  /// <summary>
  /// Represents the class for the attributes of a label. An instance of this class is good for import and export.
  /// </summary>
  public class LabelAttributesOpns : GeneralAttributesOpns
  {
    /// <summary>
    /// Import a new instance of the class <c>LabelAttributesOpns</c> from a xml reader.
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
    /// The new instance of the class <c>LabelAttributesOpns</c>
    /// </returns>
    public static LabelAttributesOpns ImportWithInstance(XmlReader xmlReader, string parentUId)
    {
      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      var attributes = new LabelAttributesOpns();
      // Reads the UID before the name, so missing-name and name errors point at this label's UID
      // when it has one.
      attributes.ImportUId(xmlReader, parentUId);

      if (attributes.IsUIdDefined)
      {
        parentUId = attributes.UId.ToString();
      }

      attributes.Name = xmlReader.GetAttribute("Name");

      // A label must have a name; unlike an instruction, this is never optional.
      if (string.IsNullOrEmpty(attributes.Name))
      {
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Label", parentUId);
      }
      OpnsStaticHelper.CheckForName(attributes.Name, "Name", "Label", parentUId);
      return attributes;
    }

    internal static LabelAttributesOpns Fill(Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData)
    {
      if (identData == null)
      {
        throw new ArgumentNullException("identData");
      }

      LabelAttributesOpns attributesOpns = new LabelAttributesOpns();
      // identData.Label is used without a null check.
      attributesOpns.Name = identData.Label.Name;

      return attributesOpns;
    }

    /// <summary>
    /// act as a friend method for the class <c>LabelAttributesOpns</c>
    /// </summary>
    private static void Export(XmlWriter xmlWriter, LabelAttributesOpns attributes)
    {
      if (xmlWriter == null)
      {
        throw new ArgumentNullException("xmlWriter");
      }

      if (attributes == null)
      {
        throw new ArgumentNullException("attributes");
      }


      // Name is written without checking it first, unlike the instruction export, which skips an
      // empty name.
      xmlWriter.WriteAttributeString("Name", attributes.Name);

      GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
    }


    /// <summary>
    /// Import information from the xml stream wrapped by the <paramref name="xmlReader"/> and store them in this instance of <c>LabelAttributesOpns</c>.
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
      // Goes through a temporary instance, so a failed validation leaves this label unchanged.
      LabelAttributesOpns opns = LabelAttributesOpns.ImportWithInstance(xmlReader, parentUId);
      this.UId = opns.UId;
      this.IsUIdDefined = opns.IsUIdDefined;
      this.Name = opns.Name;
    }


    /// <summary>
    /// Export to the xml stream wrapped by the <paramref name="xmlWriter"/> the information to store in this instance of <c>LabelAttributesOpns</c>.
    /// </summary><param name="xmlWriter">
    /// [in] XML writer used for export.
    /// </param><param name="flags">
    /// [in] Flags influencing the export.
    /// </param>
    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      LabelAttributesOpns.Export(xmlWriter, this);
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    ///
    /// <returns>
    /// A new <c>LabelAttributesOpns</c> instance whose contents is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
      return new LabelAttributesOpns(this);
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
      var opns = other as LabelAttributesOpns;
      if (opns == null)
      {
        return false;
      }

      // The comparison covers only the name and UID; isImport is not used.
      bool res = this.Name == opns.Name;
      res &= this.IsUIdDefined == opns.IsUIdDefined;
      res &= this.UId == opns.UId;

      return res;
    }

    /// <summary>
    /// Represents the name of the label.
    /// </summary>
    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelAttributesOpns"/> class.
    /// </summary>
    public LabelAttributesOpns()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="name">
    /// [in] Label name.
    /// </param>
    public LabelAttributesOpns(string name)
    {
      this.Name = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="name">
    /// [in] Label name.
    /// </param>
    /// <param name="uID">
    /// [in] Label UID.
    /// </param>
    public LabelAttributesOpns(string name, int uID)
    {
      this.Name = name;
      this.UId = uID;
      this.IsUIdDefined = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelAttributesOpns"/> class.
    /// </summary>
    ///
    /// <param name="attributes">
    /// [in] Label attributes.
    /// </param>
    public LabelAttributesOpns(LabelAttributesOpns attributes)
    {
      if (attributes == null)
      {
        throw new ArgumentNullException("attributes");
      }

      // Copies the fields one by one instead of calling a base copy constructor; the only fields
      // kept are UId, IsUIdDefined and Name.
      this.UId = attributes.UId;
      this.IsUIdDefined = attributes.IsUIdDefined;
      this.Name = attributes.Name;
    }
  }
}
