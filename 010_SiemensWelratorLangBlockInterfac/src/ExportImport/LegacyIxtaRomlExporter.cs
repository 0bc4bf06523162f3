namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  #region Using Directives
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Xml;
  using Siemens.Welrator.Lang.BlockInterface.Compile;
  using Siemens.Welrator.Lang.BlockInterface.Core.Offsets;
  using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.BlockInterface.Core.Support;
  using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
  using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
  using Siemens.Welrator.Lang.BlockInterface.Common;
  using Siemens.Welrator.Lang.Model.Structures;
  #endregion

  /// <summary>
  /// XML Exporter to export Interface XML for project blocks.
  /// </summary>
  internal sealed class LegacyIxtaRomlExporter
  {
    /// <summary>
    /// XML writer.
    /// </summary>
    private readonly XmlWriter m_XW;

    #region Main API

    /// <summary>
    /// Static method to start an XmlExport of the given declaration.
    /// </summary>
    public static bool Export(IDeclaration decl, XmlExportInfo info)
    {
      LegacyIxtaRomlExporter exporter = new LegacyIxtaRomlExporter(info);

      // Export errors raised during the walk are reported as false. Any other exception is wrapped
      // with the declaration name, so callers only ever see ExportImportException.
      try
      {
        // Export interface
        exporter.WalkDeclaration(decl);
      }
      catch (ExportImportException)
      {
        return false;
      }
      catch (Exception e)
      {
        throw new ExportImportException("Failed to export block: " + decl, e);
      }

      return true;
    }

    #endregion

    #region Privates

    /// <summary>
    /// Creates a LegacyIxtaRomlExporter.
    /// </summary>
    internal LegacyIxtaRomlExporter(XmlExportInfo info)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      m_XW = info.DataWriter;
      m_StripSystemTestInfo = false;
    }

    /// <summary>
    /// Performs a traversal over the given declaration and writes the xml export information.
    /// </summary>
    /// <param name="decl">the IDeclaration which will be walked</param>
    internal void WalkDeclaration(IDeclaration decl)
    {
      if (decl == null)
      {
        throw new ArgumentNullException("decl");
      }

      m_Declaration = decl;
      m_IsTypeLibElement = decl.RootPart.Has(InterfaceContext.TypeLib);
      // The structure layout is updated before the view is created, so offsets and typing state
      // are current. Any compile message at all turns on full child export in WalkLine.
      ICompileMessageCollection errors = decl.Update(MemberProperty.StructureLayout, false);
      m_HasTypingErrors = errors.Count > 0;
      m_View = decl.CreateStructuralView(ViewElements.All);
      m_ValueService = decl.ValueAccess;
      m_CommentStorage = decl.CommentManager;

      m_XW.WriteStartElement("Interface", "http://tempuri.org/ImportExport_V1_1.xsd");
      m_XW.WriteAttributeString("Version", "1.1");

      ExportBinaryDataBlocks(decl);

      // extension memory
      ExtensionMemoryManager extMemoryManager = decl.StorageManager.GetExtensionMemoryManager(true);
      if (extMemoryManager != null)
      {
        m_XW.WriteStartElement("ExtensionMemory");
        m_XW.WriteAttributeString("IsActivated", extMemoryManager.IsActivated.ToString());
        m_XW.WriteAttributeString("VolatileSize", extMemoryManager.VolatileSize.ToString());
        if (extMemoryManager.RetainEnabled)
        {
          m_XW.WriteAttributeString("RetainEnabled", extMemoryManager.RetainEnabled.ToString());
          m_XW.WriteAttributeString("RetainSize", extMemoryManager.RetainSize.ToString());
        }

        m_XW.WriteEndElement();
      }

      switch (decl.BlockTypeFamily)
      {
        case BlockTypeFamily.DataType:
          WalkSection(m_View, "None", MemberID.Root);
          break;

        case BlockTypeFamily.GlobalDB:
        case BlockTypeFamily.DerivedDB:
          // Data blocks export only the Static section. It is created if absent, so a Section
          // element is always written.
          WalkSection(MemberViewUtils.GetSection(m_View, Section.Static, true), Section.Static.AsString(), MemberID.Root);
          break;

        case BlockTypeFamily.InstanceDB:
          // Instance DB lines are written directly under Interface, with no Section wrapper.
          foreach (var line in m_View.Children)
          {
            WalkLine(line, MemberID.Root);
          }

          break;

        default:
          // The Base element is written before any section, because a derived interface lists its
          // base first.
          ExportBaseDeclaration();

          // The Return section is written first, ahead of all other sections, and is skipped in
          // the loop below so it is never written twice.
          var returnSection = MemberViewUtils.GetSection(m_View, Section.Return, false);
          if (returnSection != null)
          {
            WalkSection(returnSection, returnSection.Name, MemberID.Root);
          }

          foreach (IMember section in m_View.Children)
          {
            if (section.IsSection && section.Section != Section.Return)
            {
              WalkSection(section, section.Name, MemberID.Root);
            }
          }

          break;
      }

      if (decl.BlockTypeFamily == BlockTypeFamily.FunctionBlock)
      {
        m_XW.WriteStartElement("MultiinstanceData");

        if (decl.SymbolicAccessOnly)
        {
          // Only FB interfaces reach this branch; Lines[3] is read as the section that holds the
          // multi-instances. Any reordering of the interface lines would make this read another
          // section.
          var multiInstanceSection = decl.Lines[3].ChildrenPart;
          // The V13 static alignment flag is written only when that section holds members and is
          // not itself marked symbolic-access-only, while the block as a whole is.
          if (!multiInstanceSection.OffsetStorage.Has(TypeFlags.SymbolicAccessOnly) && multiInstanceSection.TotalMemberCount != 0)
          {
            m_XW.WriteAttributeString("StaticSectionAlignmentV13", "1");
          }
        }

        var mView = decl.CreateStructuralView(ViewElements.All);
        var mValueService = decl.ValueAccess;

        m_XW.WriteStartElement("Values");
        foreach (var member in MemberViewUtils.GetSection(mView, Section.Static, true))
        {
          if (member.TypeData.IsMultiInstance)
          {
            var vals = mValueService.GetValuesByMatchingIdPath(member.MemberID, true);
            foreach (var kvp in vals)
            {
              WriteStartValue(kvp.Value, kvp.Key);
            }
          }
        }

        m_XW.WriteEndElement();

        var mCommentStorage = decl.CommentManager;

        m_XW.WriteStartElement("OverwriteComments");
        foreach (var member in MemberViewUtils.GetSection(mView, Section.Static, true))
        {
          if (member.TypeData.IsMultiInstance)
          {
            var cmts = mCommentStorage.GetCommentsByMatchingIdPath(member.MemberID, true);
            foreach (var kvp in cmts)
            {
              WriteCommentInAllCultures(kvp.Value, kvp.Key);
            }
          }
        }

        m_XW.WriteEndElement();

        m_XW.WriteEndElement();
      }

      // add timestamp id's
      TrackingGuidManager.WriteToXml(m_XW, decl.RootPart.VersionData);

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Export the base declaration of the current block if any.
    /// </summary>
    private void ExportBaseDeclaration()
    {
      var baseDecl = m_View.Base;
      if (baseDecl == null)
      {
        return;
      }

      ExportBaseLine(baseDecl);
    }

    /// <summary>
    /// Export the base declaration of the given line.
    /// </summary>
    /// <param name="baseMember">the base line.</param>
    private void ExportBaseLine(IMember baseMember)
    {
      m_XW.WriteStartElement("Base");

      var td = baseMember.TypeData;

      if (td.LibBlockRef != null)
      {
        m_XW.WriteAttributeString("Base", td.LibBlockRef.VersionGuid.ToString());
        m_XW.WriteAttributeString("BaseName", td.LibBlockRef.PartName);
      }
      else
      {
        m_XW.WriteAttributeString("BaseName", td.DisplayName.RemoveDoubleQuotes());
      }

      // Handle base of multi inheritance
      var baseOfBase = baseMember.Base;
      if (baseOfBase != null)
      {
        ExportBaseLine(baseOfBase);
      }

      // Every non-empty section of the base is written as its own Section element inside the Base element.
      foreach (var line in baseMember)
      {
        // Nested bases are already written by the recursion above, and empty sections produce no
        // Section element.
        if (line.IsBase || ((IMemberContainer)line).ChildrenCount <= 0)
        {
          continue;
        }

        var path = baseMember.MemberID;
        WalkSection(line,
          line.Name,
          path);
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Exports binary data blocks.
    /// </summary>
    /// <param name="decl">Declaration.</param>
    private void ExportBinaryDataBlocks(IDeclaration decl)
    {
      if (decl == null)
      {
        throw new ArgumentNullException("decl");
      }

      uint classicSize = 0;
      uint volatileSize = 0;
      uint retainSize = 0;

      if (decl.BlockTypeFamily == BlockTypeFamily.DataType)
      {
        m_XW.WriteStartElement("StructureSizes");

        if (decl.HasOffsets)
        {
          var memoryLayout = new UDTMemoryLayout(decl);

          // Write out compcode information
          int paddedBitSize = memoryLayout.Datatype.GetSize(MemoryLayoutKind.Standard).PaddedBitSize;
          int widestMemberBitSize = memoryLayout.Datatype.WidestMemberBitSize;

          m_XW.WriteAttribute("PaddedBitsize", paddedBitSize);

          // For some reason, old TIA seems to expect the same information in both TComBitsize & PaddedBitsize:
          m_XW.WriteAttribute("TComBitsize", paddedBitSize);
          m_XW.WriteAttribute("WidestMemberBitsize", widestMemberBitSize);
        }
      }
      else
      {
        m_XW.WriteStartElement("DatablockSizes");

        if (decl.HasOffsets)
        {
          var memoryLayout = new BlockMemoryLayout(decl);

          // Calculate the sizes
          classicSize = (uint)memoryLayout.ClassicAreaSize;
          volatileSize = (uint)memoryLayout.VolatileAreaSize;
          retainSize = (uint)memoryLayout.RetainAreaSize;
          uint lStackSize = (uint)memoryLayout.LocalStackUnpaddedSize;

          // Write out memory sizes
          m_XW.WriteAttributeString("ClassicSize", classicSize.ToString());
          m_XW.WriteAttributeString("VolatileSize", volatileSize.ToString());
          m_XW.WriteAttributeString("RetainSize", retainSize.ToString());

          // Write out compcode information
          m_XW.WriteAttributeString("LStackBitsize", lStackSize.ToString());
        }
      }

      // Blobs are generated only for this block class, with offsets present and test info not
      // stripped. They reuse the sizes computed above, so for a data type, or without offsets,
      // those sizes would still be zero.
      if ((decl.BlockType == BlockClass.DBBlockSpecial) && !m_StripSystemTestInfo && decl.HasOffsets)
      {
        // Write out generated data blobs
        ICompileMessageCollection generateErrors = new ErrorCollection();
        var genResult = new CompileResult(generateErrors);

        // Generate offsets
        bool b = DBBlobGenerator.GenerateDataBlobs(decl, genResult, true);
        // Blobs are written only if generation reports success and no errors. A partial blob set
        // is never exported.
        if (!genResult.HasErrors && b)
        {
          m_XW.WriteStartElement("GeneratedBlobs");
          WriteBlob("VolatileData", volatileSize, genResult.VolatileDataBlob);
          WriteBlob("RetainData", retainSize, genResult.RetainDataBlob);
          WriteBlob("ClassicData", classicSize, genResult.ClassicDataBlob);
          m_XW.WriteEndElement();
        }
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Writes the compressed data blob to the xml exporter if it is not empty
    /// </summary>
    /// <param name="elementName">The name of the XML element in which the data is to be placed.</param>
    /// <param name="size">The uncompressed size of the blob.</param>
    /// <param name="blob">The blob containing the data to be written out.</param>
    private void WriteBlob(string elementName, uint size, Automation.ObjectFrame.CoreBlob blob)
    {
      if (blob != null)
      {
        m_XW.WriteStartElement(elementName);
        m_XW.WriteAttributeString("Size", size.ToString());
        m_XW.WriteString(blob.GetContentAsHexString());
        m_XW.WriteEndElement();
      }
    }

    /// <summary>
    /// Walks a section of a block interface.
    /// </summary>
    /// <param name="section">The section to be walked.</param>
    /// <param name="name">The name of the section.</param>
    /// <param name="parent">The path in case the section has a parent.</param>
    private void WalkSection(IMemberContainer section, string name, MemberID parent)
    {
      if (section == null)
      {
        throw new ArgumentNullException("section");
      }

      m_XW.WriteStartElement("Section");
      m_XW.WriteAttributeString("Name", name);

      foreach (var line in section)
      {
        WalkLine(line, parent);
      }

      m_XW.WriteEndElement();
    }
      
    /// <summary>
    /// Walks one line within a block interface.
    /// </summary>
    /// <param name="line">The line of the block interface to be walked.</param>
    /// <param name="parentPath">The path in case the member has a parent.</param>
    /// <param name="isInsideArray">Is this line inside an array?</param>
    private void WalkLine(IMember line, MemberID parentPath, bool isInsideArray = false)
    {
      if (line == null)
      {
        throw new ArgumentNullException("line");
      }
      
      var xpl = line.GetLine();
      m_XW.WriteStartElement("Member");

      m_XW.WriteAttributeString("Name", xpl.Name);
      m_XW.WriteAttributeString("Datatype", xpl.TypeName);

      if (line.IsOverlayMember)
      {
        m_XW.WriteAttributeString("OverlayMemberName", xpl.OverlayMemberID.ToString());
      }

      m_XW.WriteAttributeString("InternalID", xpl.Id.ToString());

      if (xpl.LocalId != 0)
      {
        m_XW.WriteAttributeString("LId", xpl.LocalId.ToString());
      }
      
      var td = line.TypeData;
      RId2 currentRid = td.GetCurrentRId();

      // Arrays of non-MMC elementary types carry two RIds. TypeRID holds the plain RId built from
      // the current one, and AOS_RId keeps the array RId unchanged.
      if (currentRid.IsArray && currentRid.Kind == RIdKind.NonMMCElementaryType)
      {
        var tmpRid = new RId2(currentRid, false, RefToKind.None);
        m_XW.WriteAttributeString("TypeRID", tmpRid.ToString());
        m_XW.WriteAttributeString("AOS_RId", currentRid.ToString());
      }
      else
      {
        m_XW.WriteAttributeString("TypeRID", currentRid.ToString());
      }

      ParameterArea rem = line.Remanence;
      string remanenceString = GetRemanenceString(rem);
      m_XW.WriteAttributeString("Remanence", remanenceString);
      m_XW.WriteAttributeString("Accessibility", xpl.Accessibility.ToString());
      m_XW.WriteAttributeString("UserReadOnly", xpl.IsUserReadOnly.ToString());
      m_XW.WriteAttributeString("UserVisible", xpl.IsUserVisible.ToString());
      m_XW.WriteAttributeString("UserDeletable", xpl.IsUserDeletable.ToString());

      if (xpl.IsCommentUserReadOnly)
      {
        m_XW.WriteAttributeString("CommentUserReadOnly", xpl.IsCommentUserReadOnly.ToString());
      }

      // The HMI flags are written in lower case ("true"/"false"), while the other Boolean
      // attributes keep the .NET casing ("True"/"False").
      m_XW.WriteAttributeString("HmiVisible", xpl.IsHmiVisible.ToString().ToLowerInvariant());
      m_XW.WriteAttributeString("HmiAccessible", xpl.IsHmiAccessible.ToString().ToLowerInvariant());
      m_XW.WriteAttributeString("HmiReadonly", xpl.IsHmiReadOnly.ToString().ToLowerInvariant());

      this.WriteSetpointAttributeValue(line, xpl);

      // Handle external types
      if (td.IsExternalType)
      {
        // Because old compiler depends on delay compile feature, it can only handle library types. Export them if they are there
        if (td.IsLibraryType)
        {
          var objLogic = td.GetExternalBlockLogic();
          if (objLogic != null)
          {
            m_XW.WriteAttributeString("ExternalTypeName", objLogic.Name);
            m_XW.WriteAttributeString("ExternalTypeNumber", objLogic.Number.ToString());
          }
        }

        // SubPartIndex is written only for type library elements, whose context is lost outside
        // this class.
        if (m_IsTypeLibElement)
        {
          m_XW.WriteAttribute("SubPartIndex", xpl.RefId);
        }
      }

      // Walk Path
      var path = new MemberID(parentPath, xpl.Id);

      // Write the start values to the XML
      var isArray = td.IsArray;

      // Array members and their elements write every value and comment found under the member
      // path, keyed by sub-path. A scalar member writes only its own value and comment, with no
      // Path.
      if (isArray || isInsideArray)
      {
        var values = m_ValueService.GetValuesByMatchingIdPath(path, true);
        this.WriteArrayStartValues(values);

        // Write the comments to the XML 
        var comments = m_CommentStorage.GetCommentsByMatchingIdPath(path, true);
        this.WriteArrayComments(comments);
      }
      else
      {
        var value = m_ValueService.GetOwnValueOnly(line.MemberID);
        if (value != null)
        {
          this.WriteStartValue(value, null);
        }

        // Write the comments to the XML 
        var comment = m_CommentStorage.GetComment(line, null, true);
        this.WriteCommentInAllCultures(comment);
      }

      // Write the alarm XML
      if (!isInsideArray)
      {
        var memberAtView = m_View.Find(path);
        if (memberAtView != null)
        {
          var alarmSynchronizer = m_Declaration.StorageManager.GetAlarmSynchronizer();
          alarmSynchronizer.ExportAlarmXml(memberAtView, m_XW);
        }
      }

      // Children of a multi-instance are written only if typing errors exist or the block is a
      // shared DB. Otherwise the instance is a reference to its FB type, and its values and
      // comments go into MultiinstanceData instead.
      if (m_HasTypingErrors || (!td.IsMultiInstance || m_Declaration.IsSharedDB))
      {
        foreach (var child in line)
        {
          // Once an array is entered, every descendant is treated as inside it. Its values and
          // comments then come from the array's path-keyed dictionaries, and no alarm XML is
          // written for it.
          WalkLine(child, path, isInsideArray || isArray);
        }
      }

      // Handle PayLoad Data Tokens
      var payLoadTokens = LineUtilities.PayloadTokens(xpl);
      if (payLoadTokens != null)
      {
        foreach (var kvp in payLoadTokens)
        {
          m_XW.WriteStartElement("PayLoadString");
          m_XW.WriteAttributeString("Name", kvp.Key);
          m_XW.WriteAttributeString("AttributeValue", kvp.Value);
          m_XW.WriteEndElement();
        }
      }

      this.WriteUserAttributes(line);
      this.WriteSystemTestInfo(path, xpl);
      this.WriteAdditionalTypeInfo(line, xpl);

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Return the string representation of the remanenz area.
    /// </summary>
    /// <param name="rem">remanenz bits.</param>
    /// <returns>the string representation</returns>
    private string GetRemanenceString(ParameterArea rem)
    {
      // NonRetain and None are mapped to fixed strings. All other areas use the enum name.
      if (rem == ParameterArea.NonRetain)
      {
        return "NonRetain";
      }
      else if (rem == ParameterArea.None)
      {
        return "undef";
      }

      return rem.ToString();
    }

    /// <summary>
    /// Write the Setpoint attribute/element for a member.
    /// For external types, the setpoint is part of the external Type and is written out
    /// for non-dtl external types.
    /// For non-external types, the SetPoint is store in the member.
    /// </summary>
    private void WriteSetpointAttributeValue(IMember member, IXmlPartLine xmlPartLine)
    {
      // The setpoint flag must be set on the line before anything is written. External types other
      // than DTL always write "true", because the setpoint belongs to the external type and not to
      // the member.
      bool isExternalType = xmlPartLine.TypeData.IsExternalTypeExceptOfDtl();
      if (!xmlPartLine.Has(MemberFlags.SetPoint))
      {
        return;
      }

      if (isExternalType)
      {
        m_XW.WriteAttributeString("SetPoint", "true");
        return;
      }

      m_XW.WriteAttributeString("SetPoint", member.SetPoint ? "true" : "false");
    }

    /// <summary>
    /// Write comments to xml in all supported cultures.
    /// </summary>
    /// <param name="comment">The CoreTextAttribute Instance - may be null.</param>
    /// <param name="path">The path to the comment - may be null.</param>
    private void WriteCommentInAllCultures(CoreTextAttribute comment, string path = null)
    {
      if (comment == null)
      {
        return;
      }

      var cultures = comment.GetAllCultures();
      // An empty Comments element is never written. A Comments element appears only if there is
      // default text or a culture list exists. Even with a culture list, it may hold no Comment
      // child when every culture text is empty.
      if ((cultures != null && cultures.Length != 0) || !string.IsNullOrEmpty(comment.DefaultText))
      {
        m_XW.WriteStartElement("Comments");

        bool pathIsWritten = false;

        // Write the base declaration comment without a CultureInfo Element
        if (!string.IsNullOrEmpty(comment.DefaultText))
        {
          // The Path attribute goes on the Comments element, before its first Comment child. The
          // flag ensures it is written only once, whether the first entry is the default text or a
          // culture text.
          if (!String.IsNullOrEmpty(path))
          {
            m_XW.WriteAttributeString("Path", path);
            pathIsWritten = true;
          }

          m_XW.WriteStartElement("Comment");
          // The default text is written with an empty culture name, so readers can tell it apart
          // from any real culture.
          m_XW.WriteAttributeString("CultureName", "");
          m_XW.WriteAttributeString("Text", comment.DefaultText);
          m_XW.WriteEndElement();
        }

        if (cultures != null)
        {
          foreach (CultureInfo culture in cultures)
          {
            string strComment = comment[culture];

            if (!string.IsNullOrEmpty(strComment))
            {
              if (!pathIsWritten && !String.IsNullOrEmpty(path))
              {
                m_XW.WriteAttributeString("Path", path);
                pathIsWritten = true;
              }

              m_XW.WriteStartElement("Comment");
              m_XW.WriteAttributeString("CultureName", culture.Name);
              m_XW.WriteAttributeString("Text", strComment);
              m_XW.WriteEndElement();
            }
          }
        }

        m_XW.WriteEndElement();
      }
    }

    /// <summary>
    /// Write all user define attributes onto the given member.
    /// </summary>
    /// <param name="member">the member to process</param>
    private void WriteUserAttributes(IMember member)
    {
      var attrs = m_Declaration.UDAManager.GetAttributeValues(member.MemberID);
      if (attrs != null && attrs.Count > 0)
      {
        m_XW.WriteStartElement("UserDefinedAttributes");

        foreach (var kvp in attrs)
        {
          m_XW.WriteStartElement("UserAttribute");
          m_XW.WriteAttributeString("Name", kvp.Key);
          m_XW.WriteValue(kvp.Value);
          m_XW.WriteEndElement();
        }

        m_XW.WriteEndElement();
      }
    }

    /// <summary>
    /// Outputs the Additional type info in oldccom and old alltab format
    /// </summary>
    private void WriteAdditionalTypeInfo(IMember member, ILine line)
    {
      m_XW.WriteStartElement("AdditionalTypeInfo");

      var td = member.TypeData;

      // Export the NON loaded versions of the operand types and the pointer attributes
      m_XW.WriteAttributeString("OperandType", td.OperandType.AsString());

      if (td.IsLibraryType)
      {
        // Write the ExportTimeBlockNumber if an external type
        var block = td.GetExternalBlockLogic();
        if (block != null)
        {
          m_XW.WriteAttributeString("ExportTimeLibBlockNumber", block.Number.ToString());
        }

        // The reference has the form "VersionGuid:PartName". The compiler switch is appended only
        // when it is set and differs from the IECPL switch.
        string libInfoString = string.Format("{0}:{1}", td.LibBlockRef.VersionGuid, td.LibBlockRef.PartName);
        string compilerSwitch = td.LibBlockRef.CompilerSwitch;
        // The IECPL switch is the default and is left out of the reference.
        if (!string.IsNullOrEmpty(compilerSwitch) && compilerSwitch != "Siemens.Simatic.IECPL")
        {
          libInfoString = libInfoString + ":" + td.LibBlockRef.CompilerSwitch;
        }

        m_XW.WriteAttributeString("DataTypeRef", libInfoString);
      }

      // export dimension
      if (td.IsArray)
      {
        Siemens.Welrator.PlcLanguages.Public.BlockInterface.IDimension[] dims = td.ArrayDimensions;
        m_XW.WriteStartElement("Dimensions");

        // array of string's dimension lower bound and dimensions count are 1 - sizeoflimits element
        if (td.IsAnyString)
        {
          WriteLimitsElement(line);
        }

        // save array bounds
        foreach (var dim in dims)
        {
          m_XW.WriteStartElement("Bounds");
          m_XW.WriteAttributeString("Lower", dim.LowerBound.ToString());
          m_XW.WriteAttributeString("Upper", dim.UpperBound.ToString());
          m_XW.WriteEndElement();
        }

        m_XW.WriteEndElement();
      }

      // export string properties
      else if (td.IsAnyString)
      {
        m_XW.WriteStartElement("Dimensions");

        // strings are also stored as char arrays in members' dimension count
        WriteLimitsElement(line);
        m_XW.WriteEndElement();
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// outputs the "Limits" element for strings and/or string arrays.
    /// </summary>
    /// <param name="xpl">the line to process.</param>
    private void WriteLimitsElement(ILine xpl)
    {
      if (!xpl.TypeData.IsAnyString)
      {
        return;
      }

      m_XW.WriteStartElement("Limits");
      m_XW.WriteAttributeString("Upper", xpl.TypeData.MaxStringLength.ToString());
      m_XW.WriteEndElement();
    } 

    /// <summary>
    /// Write the start value with the given path to the XML.
    /// </summary>
    /// <param name="val">the value instance.</param>
    /// <param name="path">the path, may be null.</param>
    private void WriteStartValue(Value val, string path)
    {
      // check on zero as empty string values should not be exported
      if (val == null || val.GetStringValue() == null)
      {
        return;
      }

      m_XW.WriteStartElement("StartValue");

      // Bulk and constant values are mutually exclusive here. Bulk wins if a value reports both.
      if (val.IsBulkValue)
      {
        m_XW.WriteAttributeString("IsBulkValue", bool.TrueString);
        m_XW.WriteAttributeString("BulkValueType", (((Core.Storage.BulkValue)val).BulkValueType).AsString());
      }
      else if (val.IsConstant)
      {
        m_XW.WriteAttributeString("IsConstant", bool.TrueString);
        m_XW.WriteAttributeString("ConstantName", val.DisplayText);
        m_XW.WriteAttributeString("ConstIdentRefID", ((Core.Storage.ConstantValue)val).RefId.ToString());
        m_XW.WriteAttributeString("ConstIdentUID", ((Core.Storage.ConstantValue)val).UID.ToString());
      }

      if (path != null)
      {
        m_XW.WriteAttributeString("Path", path);
      }

      Core.Storage.BulkValue bv = val as Core.Storage.BulkValue;
      // Bulk byte content is written as BinHex. Every other value, including a bulk value without
      // bytes, is written as text.
      if (bv?.BulkValues != null)
      {
        m_XW.WriteBinHex(bv.BulkValues, 0, bv.BulkValues.Length);
      }
      else
      {
        m_XW.WriteString(val.GetStringValue());
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// writes all array start values.
    /// </summary>
    /// <param name="valueList">the list of array start values.</param>
    private void WriteArrayStartValues(IDictionary<string, Value> valueList)
    {
      if (valueList != null && valueList.Count > 0)
      {
        m_XW.WriteStartElement("ArrayStartValues");
        foreach (var kvp in valueList)
        {
          WriteStartValue(kvp.Value, kvp.Key);
        }

        m_XW.WriteEndElement();
      }
    }

    /// <summary>
    /// writes array's comment(s).
    /// </summary>
    /// <param name="comments">the list of the comments for a given array.</param>
    private void WriteArrayComments(PEDictionary<string, CoreTextAttribute> comments)
    {
      if (comments != null && comments.Count > 0)
      {
        m_XW.WriteStartElement("ArrayComments");
        foreach (var kvp in comments)
        {
          WriteCommentInAllCultures(kvp.Value, kvp.Key);
        }

        m_XW.WriteEndElement();
      }
    }

    /// <summary>
    /// writes the SystemTestInfo element.
    /// </summary>
    /// <param name="path">the path to the given line.</param>
    /// <param name="line">the current line instance.</param>
    private void WriteSystemTestInfo(MemberID path, ILine line)
    {
      if (m_StripSystemTestInfo)
      {
        return;
      }

      m_XW.WriteStartElement("SystemTestInfo");

      // write the "Lid"
      if (line.LocalId != 0)
      {
        m_XW.WriteAttributeString("Lid", line.LocalId.ToString());
      }

      // write offsets as well
      RId2 currentRid = line.TypeData.GetCurrentRId();
      m_XW.WriteAttributeString("TypeRID", currentRid.ToString());
      // Sections have no offsets of their own, so only the Lid and TypeRID are written for them.
      if (!line.IsSection)
      {
        this.WriteOffsetInfo(path);
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Write the offset information to the XML file.
    /// </summary>
    private void WriteOffsetInfo(MemberID path)
    {
      var member = m_View.Find(path);
      var memoryLayout = member?.MemoryLayout;
      // Members not found in the view, or without computed offsets, produce no OffsetInfo element.
      if (memoryLayout == null || !memoryLayout.HasOffsets)
      {
        return;
      }

      m_XW.WriteStartElement("OffsetInfo");

      // check whether we have member offsets, multi instance offsets or pointer stuff
      if (memoryLayout.Member != null)
      {
        m_XW.WriteStartElement("MemberInfo");

        // Input and output parameters are located by slot. Other accessed members use relative
        // offsets and sizes, and members with no access write an empty MemberInfo.
        if (member.ParameterAccess == ParameterAccess.Input ||
            member.ParameterAccess == ParameterAccess.Output)
        {
          m_XW.WriteAttributeString("SlotNumber", memoryLayout.Member.SlotNumber.ToString());
          m_XW.WriteAttributeString("SlotType", memoryLayout.Member.SlotType.ToString());
        }
        else if (member.ParameterAccess != ParameterAccess.None)
        {
          m_XW.WriteAttributeString("Relative", memoryLayout.Member.Relative.ToString());
          m_XW.WriteAttributeString("PaddedSize", memoryLayout.Member.PaddedSize.ToString());
          m_XW.WriteAttributeString("ElementPaddedSize", memoryLayout.Member.ElementPaddedSize.ToString());
          m_XW.WriteAttributeString("TComOffset", memoryLayout.Member.TComOffset.ToString());
          m_XW.WriteAttributeString("TComSize", memoryLayout.Member.TComSize.ToString());
        }

        m_XW.WriteEndElement();
      }
      else if (memoryLayout.MultiFB != null)
      {
        m_XW.WriteStartElement("MultiInstanceInfo");

        m_XW.WriteAttributeString("StartOfClassicArea", memoryLayout.MultiFB.StartOfClassicArea.ToString());
        m_XW.WriteAttributeString("ClassicAreaSize", memoryLayout.MultiFB.ClassicAreaSize.ToString());
        m_XW.WriteAttributeString("StartOfVolatileArea", memoryLayout.MultiFB.StartOfVolatileArea.ToString());
        m_XW.WriteAttributeString("VolatileAreaSize", memoryLayout.MultiFB.VolatileAreaSize.ToString());
        m_XW.WriteAttributeString("StartOfRetainArea", memoryLayout.MultiFB.StartOfRetainArea.ToString());
        m_XW.WriteAttributeString("RetainAreaSize", memoryLayout.MultiFB.RetainAreaSize.ToString());

        m_XW.WriteEndElement();
      }
      else if (memoryLayout.BlockSlotPointer != null)
      {
        m_XW.WriteStartElement("BlockSlotPointerInfo");

        m_XW.WriteAttributeString("ClassicSlotNumber", memoryLayout.BlockSlotPointer.ClassicSlotNumber.ToString());
        m_XW.WriteAttributeString("VolatileSlotNumber", memoryLayout.BlockSlotPointer.VolatileSlotNumber.ToString());
        m_XW.WriteAttributeString("RetainSlotNumber", memoryLayout.BlockSlotPointer.RetainSlotNumber.ToString());

        m_XW.WriteEndElement();
      }

      m_XW.WriteEndElement();
    }

    /// <summary>
    /// Value manager used to save the values.
    /// </summary>
    private Core.Storage.IValuePartManager m_ValueService;

    /// <summary>
    /// Value manager used to save the comment objects.
    /// </summary>
    private Core.Storage.CommentPartManager m_CommentStorage;

    /// <summary>
    /// Backing Store for Declaration
    /// </summary>
    private IDeclaration m_Declaration;

    /// <summary>
    /// The Structural View of the Block Interface
    /// </summary>
    private IMemberStructuralView m_View;

    /// <summary>
    /// Flag if there is any line of code subtree that has(triggered) a typingErrors... then the DotNet compiler must create the whole subtree
    /// were there line of code are located instead simple struct and therefore has to export all children as well
    /// </summary>
    private bool m_HasTypingErrors;

    /// <summary>
    /// internal option to strip system test info.
    /// </summary>
    private readonly bool m_StripSystemTestInfo;

    /// <summary>
    /// Dirty hack needed for timer/counter. We lose the TypeLib Context outside.
    /// </summary>
    private bool m_IsTypeLibElement;

    #endregion
  }
}
