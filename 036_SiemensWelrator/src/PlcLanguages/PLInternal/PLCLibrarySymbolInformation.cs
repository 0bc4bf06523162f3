/*
 * Reads the part symbol information flags stored as expando attributes on a library instruction
 * data object and compares them between two versions of a library type. Each version is looked up
 * by its guid string through the library service, and a missing element or an absent attribute
 * yields 0. CheckSymbolInformationValues then reports which flag changed between zero and
 * non-zero.
 */
using System;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
  /// <summary>
  /// Gets Symbol information attributes from a imported library instruction.
  /// </summary>
  public struct IecplPartSymbolInformationValues
  {
    /// <summary>
    /// Both values default to 0 when the element is missing, is a TRef or lacks the attribute. The
    /// comparison only looks at zero versus non-zero.
    /// </summary>
    public int IecplPartSymbolInformationRequired { get; set; }
    public int IecplPartSymbolInformationPathRequired { get; set; }
  }

  /// <summary>
  /// PLC library symbol information
  /// </summary>
  public class PLCLibrarySymbolInformation
  {
    /// <summary>
    /// iecpl symbol information required attribute name
    /// </summary>
    public const string IecplSymbolInformationRequired = "IecplSymbolInformationRequired";

    /// <summary>
    /// iecpl part symbol information required attribute name
    /// </summary>
    public const string IecplPartSymbolInformationRequired = "IecplPartSymbolInformationRequired";

    /// <summary>
    /// iecpl symbol information path required attribute name
    /// </summary>
    public const string IecplSymbolInformationPathRequired = "IecplSymbolInformationPathRequired";

    /// <summary>
    /// iecpl part symbol information path required attribute name
    /// </summary>
    public const string IecplPartSymbolInformationPathRequired = "IecplPartSymbolInformationPathRequired";

    /// <summary>
    /// Each IdentModified flag is set only when a value moves between zero and non-zero: old 0 and
    /// new 2 sets it, while old 1 and new 2 does not. The part information value maps to
    /// IECPLPartSymbolTableInformationNecessary and the path value maps to
    /// IECPLSymbolTableInformationPathNecessary.
    /// </summary>
    public static IdentModified CheckSymbolInformationValues(ICoreObject plc, VELVOTROLibraryService libraryService, String oldVersionGuid, String newVersionGuid)
    {
      var result = IdentModified.None;

      var oldValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValues(plc, libraryService, oldVersionGuid);
      var newValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValues(plc, libraryService, newVersionGuid);

      if (oldValues.IecplPartSymbolInformationRequired == 0 != (newValues.IecplPartSymbolInformationRequired == 0))
      {
        result |= IdentModified.IECPLPartSymbolTableInformationNecessary;
      }

      if (oldValues.IecplPartSymbolInformationPathRequired == 0 != (newValues.IecplPartSymbolInformationPathRequired == 0))
      {
        result |= IdentModified.IECPLSymbolTableInformationPathNecessary;
      }

      return result;
    }

    public static IecplPartSymbolInformationValues GetIecplPartSymbolInformationValues(ICoreObject plc, VELVOTROLibraryService libraryService, string versionGuid)
    {
      // XmlConvert.ToGuid throws FormatException for a string that is not a guid. An element that
      // is not found gives the default values of 0.
      VELVOTROLibraryElement libraryElement = libraryService.FindPlcTypeByVersionGuid(XmlConvert.ToGuid(versionGuid), plc);
      return libraryElement != null ? GetIecplPartSymbolInformationValuesFromIecplInstructionData(libraryElement.CoreObject) : default;
    }

    public static IecplPartSymbolInformationValues GetIecplPartSymbolInformationValuesFromIecplInstructionData(ICoreObject libraryElement)
    {
      IecplPartSymbolInformationValues values = default;

      if (!IsValidLibraryInstruction(libraryElement))
      {
        return values;
      }

      IGenericAttributeSet attributes = libraryElement.GetExpandoAttributes();

      if (attributes.Names.Contains(IecplPartSymbolInformationRequired))
      {
        // The attribute is unboxed as Int32, so a stored value of another type throws
        // InvalidCastException.
        values.IecplPartSymbolInformationRequired = (Int32)attributes.GetAttribute(PLCLibrarySymbolInformation.IecplPartSymbolInformationRequired);
      }

      if (attributes.Names.Contains(IecplPartSymbolInformationPathRequired))
      {
        values.IecplPartSymbolInformationPathRequired = (Int32)attributes.GetAttribute(PLCLibrarySymbolInformation.IecplPartSymbolInformationPathRequired);
      }

      return values;
    }

    /// <summary>
    /// Returns false for null or TRef objects, but throws NotSupportedException for any other
    /// object whose type is not IECPLInstructionData. Callers must therefore pass only instruction
    /// data or references.
    /// </summary>
    public static Boolean IsValidLibraryInstruction(ICoreObject libraryElement)
    {
      if (libraryElement == null || libraryElement.IsTRef)
      {
        return false;
      }

      if (libraryElement.GetObjectType().Id != IECPLInstructionData.TypeId)
      {
        throw new NotSupportedException("Not supported object type '" + libraryElement.GetType() + "' instead of " + nameof(IECPLInstructionData) + ".");
      }

      return true;
    }
  }
}
