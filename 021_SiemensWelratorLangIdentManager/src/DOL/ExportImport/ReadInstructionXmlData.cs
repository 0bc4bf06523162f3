/*
 * Reads an instruction ident from an XmlReader positioned on its element into an
 * InstructionXmlType. Attributes of that element are read first, then the reader moves forward
 * through the Parameter elements, then the TemplateParameterInfo elements, and is finally handed
 * to TemplateValueXmlReader for the usage data. The reader is shared and forward-only, so each
 * step starts where the previous one stopped and the steps must keep this order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;
using TemplatePos = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos;
using TemplateType = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType;


namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class ReadInstructionXmlData
  {
    /// <summary>
    /// Initializer members run in written order, so every attribute is taken from the instruction
    /// element before Parameter moves the reader away. LibraryObjId and VersionId must hold GUID
    /// text or the Guid constructor throws; a missing NeedsInstance reads as false through
    /// Convert.ToBoolean.
    /// </summary>
    internal InstructionXmlType ReadInstructionData(XmlReader reader, Version identXmlVersion)
    {
      var data = new InstructionXmlType
      {
        LibraryObjId = new Guid(reader["LibraryObjId"]),
        VersionId = new Guid(reader["VersionId"]),
        NeedsInstance = Convert.ToBoolean(reader["NeedsInstance"]),
        CompatibleVersionId = GetGuid(reader["CompatibleVersionId"]),
        SymbolInformation = GetSymBolInformation(reader["SymbolInformation"], identXmlVersion),
        Parameter = GetLibraryParameterInfos(reader),
        TemplateParameterInfo = GetTemplateParameterInfoArray(reader),
        IdentUsages = GetInstructionUsage(reader)
      };
      return data;
    }

    private TypeOfSymbolInformation GetSymBolInformation(string symbolInfoString, Version identXmlVersion)
    {
      if (identXmlVersion < new Version(14, 0, 0, 3))
      {
        return TypeOfSymbolInformation.TypeIsNotSet;
      }
      else
      {
        return symbolInfoString.IsNullOrEmpty()
          ? TypeOfSymbolInformation.NoSymbolInformation
          : (TypeOfSymbolInformation) System.Enum.Parse(typeof(TypeOfSymbolInformation), symbolInfoString);
      }
    }

    /// <summary>
    /// An absent or empty attribute yields Guid.Empty instead of throwing.
    /// </summary>
    private Guid GetGuid(string guidString)
    {
      return guidString.IsNullOrEmpty() ? new Guid() : new Guid(guidString);
    }

    /// <summary>
    /// Read runs before the first check, so the reader leaves the instruction element first.
    /// Collection stops at the first node that is not a Parameter start element, and the reader
    /// stays on that node for the next step.
    /// </summary>
    private IList<LibParameter> GetLibraryParameterInfos(XmlReader reader)
    {
      IList<LibParameter> libraryParameterInfos = new List<LibParameter>();

      while (reader.Read())
      {
        if (reader.Name != "Parameter" || reader.NodeType == XmlNodeType.EndElement)
        {
          break;
        }

        LibParameter libraryParameter = ReadLibraryParameter(reader);
        libraryParameterInfos.Add(libraryParameter);
      }

      return libraryParameterInfos;
    }

    /// <summary>
    /// Reads attributes only and does not move the reader. The type name, operand type and UsedRID
    /// all come from the software type for the Type attribute; Section and InterfaceFlags are
    /// parsed case-sensitively.
    /// </summary>
    private LibParameter ReadLibraryParameter(XmlReader reader)
    {
      ISplSwType parameterType = GetOperandSoftwareType(reader);

      return new LibParameter
      {
        Name = XmlConvert.DecodeName(reader["Name"]),
        Section = (Section)System.Enum.Parse(typeof(Section), reader["Section"]),
        Type = parameterType.TypeClass.ToOperandType(),
        TypeName = parameterType.Name,
        TemplateReference = reader["TemplateReference"],
        Cardinality = reader["TemplateCardinality"],
        Flags = (InterfaceFlags)System.Enum.Parse(typeof(InterfaceFlags), reader["InterfaceFlags"]),
        UICommentId = -1,
        UsedPayLoadBool = new ArrayOfPayLoadBool(),
        UsedPayLoadInt = new ArrayOfPayLoadInt(),
        UsedPayLoadString = new ArrayOfPayLoadString(),
        UsedRID = (int)parameterType.Rid
      };
    }

    private ISplSwType GetOperandSoftwareType(XmlReader reader)
    {
      TypeClass parameterTypeClass = (TypeClass)System.Enum.Parse(typeof(TypeClass), reader["Type"]);
      return TypeSystemUtilities.ToOperandSoftwareType(parameterTypeClass, false);
    }

    /// <summary>
    /// A do-while checks the current node before reading, because the parameter loop has already
    /// moved the reader onto the first candidate node. With no template parameters the result is an
    /// empty array.
    /// </summary>
    private TemplateParameter[] GetTemplateParameterInfoArray(XmlReader reader)
    {
      IList<TemplateParameter> templateParameterInfoList = new List<TemplateParameter>();

      do
      {
        if (reader.Name != "TemplateParameterInfo" || reader.NodeType == XmlNodeType.EndElement)
        {
          break;
        }

        TemplateParameter templateParameter = ReadTemplateParameter(reader);
        templateParameterInfoList.Add(templateParameter);
      } while (reader.Read());

      return templateParameterInfoList.ToArray();
    }

    /// <summary>
    /// Pos and Type are parsed ignoring case, so the lowercase text from TemplatePosXmlValueConvert
    /// and TemplateTypeXmlValueConvert is accepted.
    /// </summary>
    private TemplateParameter ReadTemplateParameter(XmlReader reader)
    {
      return new TemplateParameter
      {
        Max = int.Parse(reader["Max"]),
        Min = int.Parse(reader["Min"]),
        Name = reader["Name"],
        Pos = (TemplatePos)System.Enum.Parse(typeof(TemplatePos), reader["Pos"], true),
        Type = (TemplateType)System.Enum.Parse(typeof(TemplateType), reader["Type"], true),
        Visible = bool.Parse(reader["Visible"])
      };
    }

    private IDictionary<InstructionUsageKey, InstructionUsageValue> GetInstructionUsage(XmlReader reader)
    {
      var reading = new TemplateValueXmlReader(reader);
      return reading.GetTemplateValueDictionary();
    }
  }
}
