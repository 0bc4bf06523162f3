/*
 * Holds the classic-migration import steps that the function and function-block importers share,
 * working through a back-reference to whichever importer owns it. Child import goes over member
 * nodes in order: it either creates members or finds existing ones by position, checks that the
 * names survived unchanged, and then calls back to the importer for attributes and nested
 * children. Type strings for versioned references are rebuilt in one of several forms: a suffixed
 * legacy name, a reference to a copied library object, a legacy function name, or a
 * version-qualified name. Start values are first reset to classic-migration defaults and then
 * imported. Single values are normalised through the declaration's parser before they are written.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using XmlReader = System.Xml.XmlReader;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  internal sealed class GenericMigrationImporter
  {
    /// <summary>
    /// Appended to a type name for the fixed legacy version string, and also to created members
    /// whose type does not resolve.
    /// </summary>
    public const string LegacyBlockNameExtension = "_LF";
    private const bool s_MigrateUserAttributes = true;
    /// <summary>
    /// All XML reading, member creation and value import go through this importer, so behaviour
    /// follows its overrides.
    /// </summary>
    private readonly OfficialImporterBase m_Importer;
    public GenericMigrationImporter(OfficialImporterBase importer)
    {
      m_Importer = importer;
    }
    /// <summary>
    /// The index counts every node, including nodes that ImportMember skips. For example, with
    /// nodes A, B (skipped) and C, node C looks up child position 2.
    /// </summary>
    public void ImportChildren(IMemberContainer parent, XPathNodeIterator memberList, bool createMember = true)
    {
      var i = 0;
      foreach (XPathNavigator item in memberList)
      {
        ImportMember(item, parent, createMember, i);
        i += 1;
      }
    }

    /// <summary>
    /// The array prefix is split off first and the element type is resolved to its alias. The
    /// string is then rebuilt according to the form of the version: the fixed version gets the
    /// legacy suffix, a "GUID:" version is resolved through the library service, and any other
    /// version is tried first as a legacy function name and then as a library type version.
    /// </summary>
    public string GetTypeStringForVersion(CreationParameters cps, string version)
    {
      var typeFromCps = cps.Type;
      var typeStr = typeFromCps;

      string arrayPrefix;
      TypeParser.ParseArray(ref typeFromCps, out arrayPrefix);

      var aliasType = TypeSystemUtilities.GetAliasType(this.m_Importer.PLC.IsClassicPLC, typeFromCps); // get the real type as alias
      // Timer and counter types keep their parsed name instead of the alias's resolution name.
      if (aliasType.Type != TypeSystemUtilities.TimerCounterType.TIMER_COUNTER)
        typeFromCps = aliasType.ResolutionName;

      var coreObject = this.m_Importer.PLC.ControllerTarget;
      var libService = coreObject.GetCommonService<VELVOTROLibraryServiceInternal>();

      if (version == "11111111-1111-1111-1111-111111111111")
        typeStr = arrayPrefix + typeFromCps + LegacyBlockNameExtension;
      else if (version.StartsWith("GUID:"))
      {
        typeStr = arrayPrefix + typeFromCps;

        // Only "GUID:<value>" with exactly two parts and a parsable GUID reaches the library
        // lookup. Every other case keeps the plain type name set just above.
        var guidParts = version.Split(':');
        if (guidParts.Length == 2)
        {
          if (Guid.TryParse(guidParts[1], out var lifeInstanceSfxGuid))
          {
            var objFromSfx = libService.GetConflictFreeSfx(lifeInstanceSfxGuid, coreObject);
            if (objFromSfx != null)
            {
              // The conflict-free library object is copied into the project, and the reference is
              // built from the copy's interface version and name.
              var sfxFromProject = libService.CopyPlcLibraryObjectToProject(objFromSfx, coreObject, false);
              var attribSet = sfxFromProject.GetAttributeSet<IGenericInterfaceData>();
              typeStr = LibBlockRef.BuildStringRepresentation(attribSet.Version.ToString(), sfxFromProject.GetName());
            }
          }
        }
      }
      else
      {
        var programInformation = ProgramInformation.GetProgramInformationDataBL(coreObject);
        // A legacy function found for the part name replaces the type name, and the version is
        // ignored in that case.
        var functionFromLegacyFunction = programInformation.GetLegacyFunctionFromPartname(typeFromCps);

        if (functionFromLegacyFunction.IsEmpty())
        {
          // The Guid constructor throws a FormatException when the version is not a GUID string.
          var libItem = libService.FindPlcTypeByVersionGuid(new Guid(version), coreObject);
          if (libItem == null)
            typeStr = arrayPrefix + typeFromCps;
          else
            typeStr = arrayPrefix + version + ":" + typeFromCps;
        }
        else
        {
          typeStr = arrayPrefix + functionFromLegacyFunction;
        }
      }

      return typeStr;
    }

    /// <summary>
    /// Rejects an attribute only when it is not informative and the member's type is invalid. An
    /// undetermined informative flag counts as not informative.
    /// </summary>
    public void VerifyMemberAttribute(XPathNavigator attributeNode, IMember member)
    {
      var name = attributeNode.GetAttribute("Name", "");
      var informativeOfmember = attributeNode.IsInformative(member, true);
      if (!informativeOfmember.GetValueOrDefault(false) && !member.TypeData.IsValid)
      {
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
          XmlExportImport.CreateExceptionLocation(member),
          OfficialImporterBase.GetOpennessString("MsgAttributeForInvalidType", name)
        );
      }
    }

    public void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
    {
      // A missing or empty Remanence attribute leaves the member's remanence unchanged.
      var remanenceValueString = node.ParseStringAttribute("Remanence");
      if (!string.IsNullOrEmpty(remanenceValueString))
      {
        m_Importer.ImportRemanence(remanenceValueString, member, createdMember);
      }
    }

    public bool CheckIsInformativeAttribute(XPathNavigator node, IMember member)
    {
      var checkResult = node.IsInformative(member, true);
      return checkResult.GetValueOrDefault(false);
    }

    /// <summary>
    /// The reset chosen depends on the block. In an instance DB only members at depth below 2 that
    /// are not user-read-only are reset. In a global DB only external-type members that are not
    /// themselves inside an external type are reset. Other declarations get no reset, and the
    /// import then runs in every case.
    /// </summary>
    public void ProcessStartValues(XPathNavigator node, IMember member)
    {
      var xPathNodeIterator = m_Importer.GetStartValueNodeIterator(node);
      // initially we reset all start values, i.e. setting them to their type default value to prevent any inconsistent start values
      if (m_Importer.IsInstanceDB)
      {
        if (member.MemberID.Depth < 2 && !member.IsUserReadOnly)
        {
          // static values are readonly for system; we need to ignore them here
          ResetStartValuestoTypeDefaults(member);
        }
      }
      else if (m_Importer.Declaration.IsDB)
      {
        if (member.TypeData.IsExternalType)
        {
          if (!Utilities.InsideExternalType(member))
          {
            // Resetting from the outermost array ancestor clears the start values of every element
            // in that array, not only this one.
            var topmostArrayMember = GetTopmostArrayMember(member);
            ResetStartValuestoTypeDefaults(topmostArrayMember ?? member);
          }
        }
      }

      m_Importer.ImportStartValues(xPathNodeIterator, member);
    }

    /// <summary>
    /// The member is first checked for start value import. Under classic migration it is reset to
    /// its type default and the value is normalised. For instance DBs and members inside an
    /// external member, a value that equals the current one after normalisation is not written.
    /// Outside migration the string is assigned exactly as it was given.
    /// </summary>
    public void SetStartValue(IMember dataViewMember, string value)
    {
      m_Importer.VerifyStartValueImportAtMember(dataViewMember);
      if (BlockInterfaceContext.IsClassicMigrationActive)
      {
        dataViewMember.SetValue(null, true); // set start value to type default first
        var declaration = Utilities.GetDeclaration(dataViewMember);
        if (declaration != null)
        {
          var parser = ValueUtilities.GetParser(declaration);
          value = ConvertToNewFormat(parser, value, dataViewMember.TypeData.OperandType);
          if (declaration.IsInstanceDB || dataViewMember.InsideExternalMember != null)
          {
            // The value read here is the one left after the reset above, so an incoming value
            // equal to it in normalised form returns early without setting DisplayValue.
            var currentStartValue = dataViewMember.GetValue(ValueSource.StartValue);
            if (currentStartValue != null)
            {
              var convertedCurrentStartValue = ConvertToNewFormat(parser, currentStartValue, dataViewMember.TypeData.OperandType);
              if (convertedCurrentStartValue == value)
              {
                return;
              }
            }
          }
        }
      }

      dataViewMember.DisplayValue = value;
    }

    public void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      m_Importer.ProcessSystemAttribute<bool>(node, member, x => x.IsUserDeletable, "UserDeletable", true, true);
      m_Importer.ProcessSystemAttribute<bool>(node, member, x => x.IsUserReadOnly, "UserReadOnly", true, true);
      m_Importer.ProcessSystemAttribute<bool>(node, member, x => x.IsUserVisible, "UserVisible", true, true);
    }

    /// <summary>
    /// The node is checked before the skip test. A created member whose type does not resolve and
    /// that has a non-empty Version gets the legacy suffix. The name check then compares the
    /// member's actual name with the requested name, before attributes and nested children are
    /// imported.
    /// </summary>
    private void ImportMember(XPathNavigator node, IMemberContainer parent, bool createMember, int childIndex)
    {
      m_Importer.CheckNode(node, parent);

      if (m_Importer.SkipMember(node, parent))
      {
        return;
      }

      var creationParameters = m_Importer.GetCreationParameters(parent, node);
      IMember memberFromImport;
      if (createMember)
      {
        var version = node.ParseStringAttribute("Version");
        memberFromImport = m_Importer.CreateMember(creationParameters, version, parent);
        if (!memberFromImport.TypeData.IsValid)
        {
          if (version.Length > 0)
            memberFromImport.TypeName += LegacyBlockNameExtension;
        }
      }
      else
      {
        // When members are not created, the child at the node's position must already exist, or
        // FindMember throws.
        memberFromImport = FindMember(parent, childIndex);
      }

      CheckDuplicateMemberName(parent, memberFromImport.Name, creationParameters.Name);
      m_Importer.IsDatatypeValid(node, memberFromImport);
      m_Importer.ImportAttributes(node, memberFromImport, createMember);
      m_Importer.ProcessChildren(createMember, node, memberFromImport);
    }

    /// <summary>
    /// Raises a recoverable import error when the parent is null, has too few children, or holds
    /// null at that position. For example, with 3 children, index 3 throws.
    /// </summary>
    private IMember FindMember(IMemberContainer parent, int expectedIndex)
    {
      if (parent == null)
      {
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
          XmlExportImport.CreateExceptionLocation(m_Importer.DataView),
          OfficialImporterBase.GetOpennessString("MsgParentNotFound").ToString());
      }

      if (parent.ChildrenCount <= expectedIndex)
      {
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
          XmlExportImport.CreateExceptionLocation(parent),
          OfficialImporterBase.GetOpennessString("MsgMemberNotFound").ToString());
      }

      var importedChildMember = ((IList<IMember>) parent.Children)[expectedIndex];
      if (importedChildMember == null)
      {
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
          XmlExportImport.CreateExceptionLocation(parent),
          OfficialImporterBase.GetOpennessString("MsgMemberNotFound").ToString());
      }

      return importedChildMember;
    }

    /// <summary>
    /// Library blocks, instance DBs and members inside library types skip the check when the source
    /// name starts with IN, OUT, INOUT or STAT, ignoring case. Function-block instance DBs in
    /// BRIVOBEX accept a destination that begins with the source name. All other cases require the
    /// two names to match exactly.
    /// </summary>
    private void CheckDuplicateMemberName(IMemberContainer parent, string destName, string sourceName)
    {
      var declarationBlock = Utilities.GetDeclaration(parent);

      if (declarationBlock.IsLibraryBlockOrIDB || IsLibraryTypeOrInsideLibraryType(parent as IMember))
      {
        // We need to avoid some name mappings which are not uniquely invertible for export/import
        if (sourceName.StartsWith("IN", StringComparison.InvariantCultureIgnoreCase)
            || sourceName.StartsWith("OUT", StringComparison.InvariantCultureIgnoreCase)
            || sourceName.StartsWith("INOUT", StringComparison.InvariantCultureIgnoreCase)
            || sourceName.StartsWith("STAT", StringComparison.InvariantCultureIgnoreCase)
        ) // These are prefixes of the allowed names for function block parameters as for sections
        {
          return;
        }
      }

      if (m_Importer.IsInstanceDB && declarationBlock.BlockTypeFamily == BlockTypeFamily.FunctionBlock)
      {
        // For BRIVOBEX instance DBs a name with a suffix is accepted, for example source "Tag" and dest
        // "Tag1". The prefix check is case-sensitive.
        var functionBlock = Utilities.GetSourceDeclaration(declarationBlock).BlockLogicObject as ICodeBlock;
        if (functionBlock != null && functionBlock.Language == ProgrammingLanguage.BRIVOBEX)
        {
          /*
           * For BRIVOBEX we accept that the member has already been renamed because BRIVOBEX needs unique names
           */
          if (!destName.StartsWith(sourceName))
          {
            throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
              XmlExportImport.CreateExceptionLocation(parent),
              OfficialImporterBase.GetOpennessString("MsgMemberIsNotUnique", sourceName).ToString());
          }
        }
        else if (destName != sourceName)
        {
          // Real Error: Removing this error causes other issues with indexing.
          // e.g. The system renames this tag to Tag1.
          // When the import is about to reach the location where Tag1 is imported, it cannot tell which one is imported.
          // Is it the original or is this the renamed version of the original...
          throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
            XmlExportImport.CreateExceptionLocation(parent),
            OfficialImporterBase.GetOpennessString("MsgMemberIsNotUnique", sourceName).ToString());
        }
      }
      else if (destName != sourceName)
      {
        // Real Error: Removing this error causes other issues with indexing.
        // e.g. The system renames this tag to Tag1.
        // When the import is about to reach the location where Tag1 is imported, it cannot tell which one is imported.
        // Is it the original or is this the renamed version of the original...
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
          XmlExportImport.CreateExceptionLocation(parent),
          OfficialImporterBase.GetOpennessString("MsgMemberIsNotUnique", sourceName).ToString());
      }
    }

    private void ResetStartValuestoTypeDefaults(IMember member)
    {
      // The member is looked up by its ID in the destination data view, so the reset applies to
      // the data-view member and not to the one passed in.
      var dataMemberInDestDB = ((IMemberRoot) m_Importer.DataView).Find(member.MemberID);
      SetTypeDefaultValueExplicitly(m_Importer.Declaration, dataMemberInDestDB);
    }

    /// <summary>
    /// Children are reset first and recursively, even when the parent itself is not changeable. A
    /// member with no start value is only set when it is of type ANY inside a UDT in an instance
    /// DB. Otherwise the value is written when the old value does not parse, or when it differs
    /// from the default after quotes are removed.
    /// </summary>
    private void SetTypeDefaultValueExplicitly(IDeclaration declaration, IMember member)
    {
      if (declaration == null)
      {
        throw new BlockInterfaceException("Declaration is null for member during import - this should never happen");
      }

      if (member.ChildrenCount > 0)
      {
        foreach (var childMember in member)
        {
          SetTypeDefaultValueExplicitly(declaration, childMember);
        }
      }

      if (!((IMemberBase)member).IsChangeable(MemberProperty.Value)) // value must be changeable to set it
      {
        return;
      }

      var oldStartValue = member.GetValue(ValueSource.StartValue);
      var theValue = GetTypeDefaultValueForClassicMigration(member);
      if (oldStartValue == null)
      {
        if (member.TypeData.OperandType == TypeClass.ANY && m_Importer.IsInstanceDB &&
            member.InsideExternal == TypeDataKind.DataItemInsideUDT)
        {
          member.SetValue(theValue, true);
        }
        return;
      }
     
      // Quotes are removed from both strings before parsing, so a quoted value and an unquoted
      // value of the same content compare as equal.
      var oldStartValueStr = oldStartValue.Replace("\"", "");
      var theValueStr = theValue.Replace("\"", "");
      var memberOperandType = member.TypeData.OperandType;

      var oldStartValueAsDefaultValue = ValueUtilities.InitValue(declaration, oldStartValueStr, memberOperandType);
      var valueAsDefaultValue         = ValueUtilities.InitValue(declaration, theValueStr, memberOperandType);

      if ((oldStartValueAsDefaultValue == null) || !oldStartValueAsDefaultValue.Equals(valueAsDefaultValue))
      {
        // As exceptional situation the type default value is not initial start value like POINT.
        // We have to set it because the declaration was not changed but the value.
        member.SetValue(theValue, true);
      }
    }

    /// <summary>
    /// Returns the topmost array member. If no array member exists returns null.
    /// </summary>
    private static IMember GetTopmostArrayMember(IMember member)
    {
      IMember result = null;
      var currentMemberParent = member.Parent as IMember;
      // The member itself is not tested. The loop climbs to the root and keeps the last array it
      // finds, so for A(array) > B(array) > C the result is A.
      while (currentMemberParent != null)
      {
        if (((IMemberBase)currentMemberParent).TypeData.IsArray)
        {
          result = currentMemberParent;
        }

        currentMemberParent = currentMemberParent.Parent as IMember;
      }

      return result;
    }

    /// <summary>
    /// The listed operand types get fixed literals. Every other type falls back to the member's
    /// default value in upper case, or to an empty string when there is none.
    /// </summary>
    private static string GetTypeDefaultValueForClassicMigration(IMember member)
    {
      var operandType = member.TypeData.OperandType;
      switch (operandType)
      {
        case TypeClass.BOOL:
          return "FALSE";
        case TypeClass.DINT:
          return "DINT#0";
        case TypeClass.WORD:
          return "W#16#0";
        case TypeClass.DWORD:
          return "DW#16#0";
        case TypeClass.BYTE:
          return "B#16#0";
        case TypeClass.REAL:
          return "0.0e+0";
        case TypeClass.DT:
          return "DT#90-1-1-0:0:0.000";
        case TypeClass.TOD:
          return "TOD#0:0:0.000";
        case TypeClass.ANY:
          return "P#P 0.0 VOID 0";
        case TypeClass.POINTER:
          return "P#P0.0";
        default:
          return member.GetValue(ValueSource.DefaultValue)?.ToUpperInvariant() ?? string.Empty;
      }
    }

    private static string ConvertToNewFormat(IParserUtilities syntaxCheck, string value, TypeClass type)
    {
      // When the parser produces no result, the original string is returned unchanged.
      syntaxCheck.InitValue(value, type, out var result);
      if (result != null)
      {
        value = result.ValueString;
      }

      return value;
    }

    /// <summary>
    /// Walks up the parents until one has a library type. The walk ends with false when a parent is
    /// not an IMember.
    /// </summary>
    private static bool IsLibraryTypeOrInsideLibraryType(IMember parent)
    {
      if (parent == null)
      {
        return false;
      }

      if (parent.TypeData.IsLibraryType)
      {
        return true;
      }

      return IsLibraryTypeOrInsideLibraryType(parent.Parent as IMember);
    }
  }
}
