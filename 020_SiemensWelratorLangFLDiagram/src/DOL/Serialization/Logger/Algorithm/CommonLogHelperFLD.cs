using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using ConnectionToPartDataCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection.ConnectionToPartDataCurrent;
using InterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using TemplateVariableContainerEOM = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.ITemplateVariableEOM;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;
using TemplateCardinalityCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateCardinalityCurrent;
using TemplateOperationCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateOperationCurrent;
using TemplateTypeCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateTypeCurrent;
using EquationContainerCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.EquationContainerCurrent;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm
{
  /// <summary>
  /// Logger support for the different Ident data classes.
  /// </summary>
  internal static class CommonLogHelperFLD
  {
    #region Members

    /// <summary>
    /// Preamble service that provides pre calculated preamble strings for different log levels.
    /// </summary>
    private static PreamblePerLevel m_PreamblePerLevel = new PreamblePerLevel("    ");

    #endregion

    #region Implementation

    #region Log string for custom types

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="data">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="data"/>.
    /// </returns>
    public static string GetLogString(string data)
    {
      // Strings are wrapped in single quotes so that empty values and surrounding spaces stay
      // visible; null is written as the quoted word, which a real string "null" would look like
      // too.
      if (data == null)
      {
        return "'null'";
      }
      else
      {
        return "'" + data + "'";
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="lang">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="lang"/>.
    /// </returns>
    public static string GetLogString(ProgrammingLanguage? lang)
    {
      // The nullable overloads below share one rule: null prints as 'null' with quotes, and set
      // values print through ToString without quotes.
      if (lang == null)
      {
        return "'null'";
      }
      else
      {
        return lang.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="lang">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="lang"/>.
    /// </returns>
    public static string GetLogString(DereferenceKindEOM? lang)
    {
      if (lang == null)
      {
        return "'null'";
      }
      else
      {
        return lang.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="accessModifier">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="accessModifier"/>.
    /// </returns>
    public static string GetLogString(AccessModifier? accessModifier)
    {
      if (accessModifier == null)
      {
        return "'null'";
      }
      else
      {
        return accessModifier.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="dataKind">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="dataKind"/>.
    /// </returns>
    public static string GetLogString(GlobalDataKindEOM? dataKind)
    {
      if (dataKind == null)
      {
        return "'null'";
      }
      else
      {
        return dataKind.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="range">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="range"/>.
    /// </returns>
    public static string GetLogString(OperandRange? range)
    {
      if (range == null)
      {
        return "'null'";
      }
      else
      {
        return range.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="accessModifier">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="accessModifier"/>.
    /// </returns>
    public static string GetLogString(SimpleAccessModifier? accessModifier)
    {
      if (accessModifier == null)
      {
        return "'null'";
      }
      else
      {
        return accessModifier.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="width">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="width"/>.
    /// </returns>
    public static string GetLogString(OperandWidth? width)
    {
      if (width == null)
      {
        return "'null'";
      }
      else
      {
        return width.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="val">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="val"/>.
    /// </returns>
    public static string GetLogString(int? val)
    {
      if (val == null)
      {
        return "'null'";
      }
      else
      {
        return val.Value.ToString();
      }
    }

    /// <summary>
    /// Gets the log string of the given data object.
    /// </summary>
    /// <param name="val">Data to get a log string for.</param>
    /// <returns>
    /// Log string of data <paramref name="val"/>.
    /// </returns>
    public static string GetLogString(bool? val)
    {
      if (val == null)
      {
        return "'null'";
      }
      else
      {
        return val.Value.ToString();
      }
    }

    /// <summary>
    /// Logs the content of <see cref="TemplateTypeContainerEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="templateTypes">Template types to log.</param>
    /// <param name="printingLevel">Priting level to add as preamble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogTemplateTypeContainerEOMInfo(StreamWriter stream, IList<TemplateTypeContainerEOM> templateTypes, uint printingLevel)
    {
      bool result = true;
      // Counts and entries are indented two and three levels below printingLevel, which nests them
      // under a heading written one level below the caller; a null list is logged as Count = 0
      // without entries.
      stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + string.Format("TemplateTypes: Count = {0}", (templateTypes != null) ? templateTypes.Count() : 0));

      if (templateTypes != null)
      {
        foreach (TemplateTypeContainerEOM templateType in templateTypes)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 3) + " Template Type = ( VariableName = " + GetLogString(templateType.VariableName) + ", OperandType = "
                            + GetLogString(templateType.OperandType) + " ), IsAuto = " + GetLogString(templateType.IsAuto) + " )");
        }
      }

      return result;
    }
    #endregion

    public static string GetLogString(FLGraphicEditor.ConversionType? conversionType)
    {
      if (conversionType == null)
      {
        return "'null'";
      }
      else
      {
        return conversionType.Value.ToString();
      }
    }

    public static string GetLogString(FLGraphicEditor.ElementLayer? elementLayer)
    {
      if (elementLayer == null)
      {
        return "'null'";
      }
      else
      {
        return elementLayer.Value.ToString();
      }
    }

    public static string GetLogString(ulong? val)
    {
      if (val == null)
      {
        return "'null'";
      }
      else
      {
        return val.Value.ToString();
      }
    }

    public static string GetLogString(ConstantKindEOM? constantKind)
    {
      if (constantKind == null)
      {
        return "'null'";
      }
      else
      {
        return constantKind.Value.ToString();
      }
    }

    public static string GetLogString(Format? constantFormat)
    {
      if (constantFormat == null)
      {
        return "'null'";
      }
      else
      {
        return constantFormat.Value.ToString();
      }
    }

    public static string GetLogString(FormatFlags? constantFormatFlags)
    {
      if (constantFormatFlags == null)
      {
        return "'null'";
      }
      else
      {
        return constantFormatFlags.Value.ToString();
      }
    }


    public static string GetLogString(BlockClass? blockClass)
    {
      if (blockClass == null)
      {
        return "'null'";
      }
      else
      {
        return blockClass.Value.ToString();
      }
    }

    public static string GetLogString(DateTime? dateTime)
    {
      if (dateTime == null)
      {
        return "'null'";
      }
      else
      {
        // DateTime.ToString with no arguments uses the current culture, so the same value can be
        // written differently on different machines.
        return dateTime.Value.ToString();
      }
    }

    public static string GetLogString(InterfaceFlags? interfaceFlags)
    {
      if (interfaceFlags == null)
      {
        return "'null'";
      }
      else
      {
        return interfaceFlags.Value.ToString();
      }
    }

    public static string GetLogString(Section? section)
    {
      if (section == null)
      {
        return "'null'";
      }
      else
      {
        return section.Value.ToString();
      }
    }

    public static string GetLogString(ViewInfoDataCurrent viewInfo)
    {
      if (viewInfo == null)
      {
        return "'null'";
      }
      else
      {
        // The field label uses the property name Heigth exactly as the data class spells it, so
        // searches of the log must use that spelling.
        return "'Heigth = " + GetLogString(viewInfo.Heigth) + ", Start = " + GetLogString(viewInfo.Start)
          + ", Width = " + GetLogString(viewInfo.Width) + ", XPos = " + GetLogString(viewInfo.XPos)
          + ", YPos = " + GetLogString(viewInfo.YPos) + "'";
      }
    }

    #region Ident Info

    /// <summary>
    /// Logs the IdentData information.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="identData">Ident data to log.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogIdentDataInfo(StreamWriter stream, IIdentDataEOM identData, uint printingLevel)
    {
      bool result = true;

      string startLogString = GetPreambleForLevel(printingLevel) + "IdentData Info: ";

      if (identData == null)
      {
        stream.WriteLine(startLogString + "There is no IdentData.");
      }
      else
      {
        stream.WriteLine(startLogString + "IdentData content:");

        // Since we cannot rely on the fact that a specific type is present only a not null check is sufficient.
        // Nevertheless all if the if constructions have to exist since exactly one of the
        // data instances are present at log time.
        result &= LogInstructionDataInfo(stream, printingLevel, identData?.Instruction);
        result &= LogCallDataInfo(stream, printingLevel, identData?.Call);
        result &= LogLabelDataInfo(stream, printingLevel, identData?.Label);
        result &= LogConstantDataInfo(stream, printingLevel, identData?.Constant);
        result &= LogLocalVariableDataInfo(stream, printingLevel, identData?.LocalVariable);
        result &= LogGlobalVariableDataInfo(stream, printingLevel, identData?.GlobalVariable);
        result &= LogIndirectDBAccessDataInfo(stream, printingLevel, identData?.IndirectAccess);
        result &= LogReferenceDataInfo(stream, printingLevel, identData?.Reference);
        result &= LogUserTypeDataInfo(stream, printingLevel, identData?.UserType);
        result &= LogSystemTypeDataInfo(stream, printingLevel, identData?.SystemType);
      }

      return result;
    }

    /// <summary>
    /// Logs the content of <see cref="IInstructionDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="instruction"> Instruction to log. </param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogInstructionDataInfo(StreamWriter stream, uint printingLevel, IInstructionDataEOM instruction)
    {
      if (instruction != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "InstructionData Info:");

        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "EnoIsDeactivateable = " + GetLogString(instruction.EnoIsDeactivateable));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(instruction.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Version = " + GetLogString(instruction.Version));
        // A null TemplateVariables list is counted as 0 and no entries follow, as with the other
        // counted lists.
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + string.Format("TemplateVariables: Count = {0}",
                                                                  instruction.TemplateVariables?.Count() ?? 0));
        if (instruction.TemplateVariables != null)
        {
          foreach (TemplateVariableContainerEOM instructionTemplateVariable in instruction.TemplateVariables)
          {
            // Name and Type are joined as they are, not through GetLogString, so a null name shows
            // as empty text, not 'null'.
            stream.WriteLine(GetPreambleForLevel(printingLevel + 3) + " Template Variable = ( Name = " + instructionTemplateVariable.Name +
                                                            string.Format(", {0} = {1} )", "Type", instructionTemplateVariable.Type));
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="IConstantDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="constant"> Constant to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogConstantDataInfo(StreamWriter stream, uint printingLevel, IConstantDataEOM constant)
    {
      if (constant != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "ConstantData Info:");

        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BitOffset = " + GetLogString(constant.BitOffset));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "ConstantFormat = " + GetLogString(constant.ConstantFormat));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "ConstantFormatFlags = " + GetLogString(constant.ConstantFormatFlags));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Kind = " + GetLogString(constant.Kind));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "SimaticStorageName = " + GetLogString(constant.SimaticStorageName));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Symbol = " + GetLogString(constant.Symbol));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Type = " + GetLogString(constant.Type));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Value = " + GetLogString(constant.Value));
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="ILabelDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="label">Label to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogLabelDataInfo(StreamWriter stream, uint printingLevel, ILabelDataEOM label)
    {
      if (label != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Label Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(label.Name));
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="ICallDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream"> Stream to write. </param>
    /// <param name="printingLevel"> Printing level to add as preamble. </param>
    /// <param name="call"> Call to log. </param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogCallDataInfo(StreamWriter stream, uint printingLevel, ICallDataEOM call)
    {
      if (call != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "CallData Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockNumber = " + GetLogString(call.BlockNumber));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockType = " + GetLogString(call.BlockType));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(call.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "ParameterModified = " + GetLogString(call.ParameterModified));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + string.Format("Parameters: Count = {0}",
                                                                      call.CallParameterData?.Count() ?? 0));
        if (call.CallParameterData != null)
        {
          foreach (ICallParameterDataEOM param in call.CallParameterData)
          {
            stream.WriteLine(GetPreambleForLevel(printingLevel + 3) + "Parameter = ( InterfaceFlags = " + GetLogString(param.InterfaceFlags) + ", Name = "
                              + GetLogString(param.Name) + ", Section = " + GetLogString(param.Section) + ", Type = " + GetLogString(param.Type) + " )");
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="ILocalDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream"> Stream to log to. </param>
    /// <param name="printingLevel"> Printing level to add as preamble. </param>
    /// <param name="localVariable"> Local variable to log. </param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogLocalVariableDataInfo(StreamWriter stream, uint printingLevel, ILocalDataEOM localVariable)
    {
      bool result = true;

      if (localVariable != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Local Variable Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "AccessModifier = " + GetLogString(localVariable.AccessModifier));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BitOffset = " + GetLogString(localVariable.BitOffset));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(localVariable.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Type = " + GetLogString(localVariable.Type));
        result &= LogSymbolPathDataInfo(stream, printingLevel + 1, localVariable.SymbolPath);
      }

      return result;
    }

    /// <summary>
    /// Logs the content of <see cref="IGlobalDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="globalVariable">Global variable to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogGlobalVariableDataInfo(StreamWriter stream, uint printingLevel, IGlobalDataEOM globalVariable)
    {
      bool result = true;

      if (globalVariable != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Global Variable Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "AccessModifier = " + GetLogString(globalVariable.AccessModifier));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BitOffset = " + GetLogString(globalVariable.BitOffset));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockNumber = " + GetLogString(globalVariable.BlockNumber));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Kind = " + GetLogString(globalVariable.Kind));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(globalVariable.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Range = " + GetLogString(globalVariable.Range));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "SimpleAccessModifier = " + GetLogString(globalVariable.SimpleAccessModifier));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Type = " + GetLogString(globalVariable.Type));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Width = " + GetLogString(globalVariable.Width));
        result &= LogSymbolPathDataInfo(stream, printingLevel + 1, globalVariable.SymbolPath);
      }

      return result;
    }

    /// <summary>
    /// Logs the content of <see cref="ISymbolPathData"/> of a container.
    /// </summary>
    /// <param name="stream"> Stream to write to. </param>
    /// <param name="printingLevel"> Printing level to add as preamble. </param>
    /// <param name="symbolPath"> Symbol path to log. </param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogSymbolPathDataInfo(StreamWriter stream, uint printingLevel, IEnumerable<ISymbolPathData> symbolPath)
    {
      bool result = true;

      if (symbolPath != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Symbol Path Info:");

        foreach (ISymbolPathData symbolPart in symbolPath)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(symbolPart.Name));
          stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "DereferenceKind = " + GetLogString(symbolPart.DereferenceKind));
          // With no index data the count is written as 'null', not 0, which keeps "no list" apart
          // from "empty list".
          stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Count of indexes = " + GetLogString(symbolPart.IndexData?.Count()));
          // Index entries are whole ident data and are logged through LogIdentDataInfo, so nested
          // indexes recurse, each step four levels deeper than its symbol part.
          if (symbolPart.IndexData?.Any() ?? false)
          {
            foreach (IIdentDataEOM indexElem in symbolPart.IndexData)
            {
              stream.WriteLine(GetPreambleForLevel(printingLevel + 3) + "Index Ident (" + GetLogString(symbolPart.Name) + "):");
              result &= LogIdentDataInfo(stream, indexElem, printingLevel + 4);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Logs the content of <see cref="IIndirectAccessDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="indirectDBAccess">Indirect DB access operand to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogIndirectDBAccessDataInfo(StreamWriter stream, uint printingLevel, IIndirectAccessDataEOM indirectDBAccess)
    {
      if (indirectDBAccess != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Indirect DB Access Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BitOffset = " + GetLogString(indirectDBAccess.BitOffset));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Accessed Symbol Info:");
        // The result of the nested dump is ignored, so this part always reports true even if the
        // accessed symbol dump returns false.
        LogIdentDataInfo(stream, indirectDBAccess.AccessedSymbol, printingLevel + 3);
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="IReferenceDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Priting level to add as preamble.</param>
    /// <param name="referenceData">Reference to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogReferenceDataInfo(StreamWriter stream, uint printingLevel, IReferenceDataEOM referenceData)
    {
      if (referenceData != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Reference Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Referenced Ident Info:");
        // As for indirect access, the referenced ident's result is not passed on, so this part
        // always reports true.
        LogIdentDataInfo(stream, referenceData.ReferencedIdent, printingLevel + 3);
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="IUserTypeDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="typeData">User type data to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogUserTypeDataInfo(StreamWriter stream, uint printingLevel, IUserTypeDataEOM typeData)
    {
      if (typeData != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "User Type Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(typeData.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockNumber = " + GetLogString(typeData.BlockNumber));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockType = " + GetLogString(typeData.BlockType));
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="ISystemTypeDataEOM"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <param name="typeData">System type data to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogSystemTypeDataInfo(StreamWriter stream, uint printingLevel, ISystemTypeDataEOM typeData)
    {
      if (typeData != null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "System Type Info:");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "Name = " + GetLogString(typeData.Name));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockNumber = " + GetLogString(typeData.BlockNumber));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + "BlockType = " + GetLogString(typeData.BlockType));
      }

      return true;
    }

    /// <summary>
    /// Logs the <see cref="IIdentManager"/> info.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="identManager">Identmanager to log.</param>
    /// <param name="refId">Identifier to log.</param>
    /// <param name="netId">Net identifier.</param>
    /// <param name="uId">U identifier.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogIdentInfo(StreamWriter stream, IIdentManager identManager,
                                      int? refId, int netId, int? uId, uint printingLevel)
    {
      bool result = true;
      string startLogString = GetPreambleForLevel(printingLevel) + "IdentInfo: ";

      // Without a RefId nothing can be looked up, so only a short line is written and the result
      // stays true; missing data is reported in the log, not treated as a failure.
      if (refId == null)
      {
        stream.WriteLine(startLogString + "no RefId");
        return result;
      }

      // identManager is dereferenced here without a null check, so callers must pass a manager;
      // the later identManager?.Get calls do not protect this line.
      IIdent ident = identManager.Get(refId.Value);
      if (ident == null)
      {
        stream.WriteLine(startLogString + string.Format("there is no ident in the identmanager for refId '{0}'", refId.Value));
        return result;
      }

      stream.WriteLine(startLogString);
      stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + string.Format("RefId = {0}", refId.Value));
      stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Identtype: " + ident.GetType().Name);
      stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Display = " + ident.Display());

      if (uId == null)
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + " No UId to find XRefLocation exists.");
      }
      else
      {
        CrossRefLocation xRefLocation;
        // The cross-reference lookup needs both the net id and the uId; when it fails, all known
        // locations of the ident are listed instead so the log still shows where the ident is
        // used.
        if (!identManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo().TryGetXRefLocationFromIdent(ident, netId, uId.Value,
                                                                                                        out xRefLocation))
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + string.Format("No XRef with NetId = '{0}' and UId = '{1}' exists.", netId, uId.Value));
          LogOtherXRefLocations(stream, printingLevel, ident, null);
        }
        else
        {
          LogXRefLocation(stream, printingLevel, xRefLocation);
          LogOtherXRefLocations(stream, printingLevel, ident, xRefLocation);
        }

        // Template values are read only for instructions and only when a uId was given, because
        // the usage is looked up by net id and uId.
        if (ident is IInstruction)
        {
          var instructionUsageLocation = ((IInstruction)ident).GetInstructionUsageForLocation(netId, uId.Value);

          IList<TemplateValue> templateValues = instructionUsageLocation?.TemplateValueHandler.GetTemplateValues();
          // A missing usage location or a null list both give a count of 0, so the count line is
          // always written.
          int count = (templateValues != null) ? templateValues.Count : 0;
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + string.Format("TemplateValues: Count = {0}", count));

          if (count > 0)
          {
            foreach (TemplateValue templateValue in templateValues)
            {
              stream.WriteLine(GetPreambleForLevel(printingLevel + 2) + " Template value = ( Name = " + templateValue.Name + ", Value = " + templateValue.Value + " ),");
            }
          }
        }
      }

      // The nested identifiers below are logged by calling this method again with the same netId
      // and uId, two levels deeper. Each related ident repeats the location and template lookups
      // for that net position.
      if (ident is ISimaticStorage)
      {
        var op = (ISimaticStorage)ident;
        if (op != null && op.BaseAccessObjects?.Length > 0)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Index Idents:");
          foreach (var objElem in op.BaseAccessObjects)
          {
            if (objElem != null && objElem.RefIdIndices?.Length > 0)
            {
              // Each index is logged by its own RefId. An index that the manager cannot resolve is
              // skipped silently, not reported like a top-level RefId that is not found.
              foreach (int index in objElem.RefIdIndices)
              {
                var indexIdent = identManager?.Get(index);
                if (indexIdent != null)
                {
                  LogIdentInfo(stream, identManager, indexIdent.RefId, netId, uId, printingLevel + 2);
                }
              }
            }
          }
        }
      }

      if (ident is IAddress)
      {
        var sstIdent = identManager?.Get(((IAddress)ident).SimaticStorageRefID);
        if (sstIdent != null)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "SimaticStorage Ident:");
          LogIdentInfo(stream, identManager, sstIdent.RefId, netId, uId, printingLevel + 2);
        }
      }

      if (ident is IGlobalAccess)
      {
        var dbIdent = identManager?.Get(((IGlobalAccess)ident).DBRefID);
        if (dbIdent != null)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "DepDB Ident:");
          LogIdentInfo(stream, identManager, dbIdent.RefId, netId, uId, printingLevel + 2);
        }
      }

      if (ident is IIndirectDBAccess)
      {
        var iDbIdent = ((IIndirectDBAccess)ident).GetInterfaceAccessIdent();
        if (iDbIdent != null)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "InterfaceAccess Ident:");
          LogIdentInfo(stream, identManager, iDbIdent.RefId, netId, uId, printingLevel + 2);
        }
      }

      if (ident is IAlarm)
      {
        var alarmIdent = identManager?.Get(((IAlarm)ident).InstanceRefID);
        if (alarmIdent != null)
        {
          // Alarm instances are written under the same "InterfaceAccess Ident:" heading as
          // indirect DB access, so the heading alone does not tell which branch produced the
          // entry.
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "InterfaceAccess Ident:");
          LogIdentInfo(stream, identManager, alarmIdent.RefId, netId, uId, printingLevel + 2);
        }
      }

      if (ident is IStructuredTagAccess)
      {
        var dataTypeBlockIdent = ((IStructuredTagAccess)ident).GetDataTypeBlock();
        if (dataTypeBlockIdent != null)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "DataTypeBlock Ident:");
          LogIdentInfo(stream, identManager, dataTypeBlockIdent.RefId, netId, uId, printingLevel + 2);
        }
      }

      if (ident is IReferenceOperand)
      {
        // This lookup goes through the ident's own IdentManager, not the identManager parameter,
        // while the recursive call below resolves the RefId through the parameter again.
        var refOp = ident.IdentManager.Get(((IReferenceOperand)ident).ReferenceOperandRefId);
        if (refOp != null)
        {
          stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "ReferenceOperand Ident:");
          LogIdentInfo(stream, identManager, refOp.RefId, netId, uId, printingLevel + 2);
        }
      }

      return result;
    }

    /// <summary>
    /// Logs other xref locations.
    /// </summary>
    /// <param name="stream"> Stream to wwrite to. </param>
    /// <param name="printingLevel"> Printing level of preamble. </param>
    /// <param name="ident"> Ident. </param>
    /// <param name="dontPrintXRef"> Xref location that is printed already. </param>
    private static void LogOtherXRefLocations(StreamWriter stream, uint printingLevel, IIdent ident, CrossRefLocation? dontPrintXRef)
    {
      // If no known location was found, every location is printed. If a known one exists, the
      // header and the remaining locations are printed only when there is more than one location,
      // so a single location already shown by LogXRefLocation is not repeated.
      if (dontPrintXRef == null
          || ident.Locations.Count() > 1) // if the known location is not the only one, print all others
      {
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Additional XRefLocations:");

        foreach (var location in ident.Locations)
        {
          // Locations equal to the one already printed, in all seven fields compared by
          // XRefsAreDifferent, are skipped; duplicates of the other locations are still all
          // printed.
          if (dontPrintXRef == null || XRefsAreDifferent(dontPrintXRef.Value, location))
          {
            LogXRefLocation(stream, printingLevel + 1, location);
          }
        }
      }
    }

    /// <summary>
    /// Comparing xref locations on "higher" relevance for ident manager.
    /// </summary>
    /// <param name="dontPrintXRef"> Known xref location. </param>
    /// <param name="otherXRef"> Other xref. </param>
    /// <returns> True if locations are different. </returns>
    private static bool XRefsAreDifferent(CrossRefLocation dontPrintXRef, CrossRefLocation otherXRef)
    {
      // A location counts as different as soon as any one of AccessKind, LineNo, Name, NetId,
      // OperationId, UId or Hidden differs; these are the same fields LogXRefLocation writes, so
      // skipped entries would print identically.
      if (dontPrintXRef.AccessKind != otherXRef.AccessKind)
      {
        return true;
      }

      if (dontPrintXRef.LineNo != otherXRef.LineNo)
      {
        return true;
      }

      if (dontPrintXRef.Name != otherXRef.Name)
      {
        return true;
      }

      if (dontPrintXRef.NetId != otherXRef.NetId)
      {
        return true;
      }

      if (dontPrintXRef.OperationId != otherXRef.OperationId)
      {
        return true;
      }

      if (dontPrintXRef.UId != otherXRef.UId)
      {
        return true;
      }

      if (dontPrintXRef.Hidden != otherXRef.Hidden)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Logs xref location information.
    /// </summary>
    /// <param name="stream"> Stream to write to. </param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <param name="xRef"> Xref to log. </param>
    private static void LogXRefLocation(StreamWriter stream, uint printingLevel, CrossRefLocation xRef)
    {
      var builder = new System.Text.StringBuilder();

      builder.Append("XRefLocation=");

      builder.Append("(");
      builder.Append(string.Format("AccessKind = {0}", xRef.AccessKind));
      builder.Append(string.Format(", LineNo = {0}", xRef.LineNo));
      builder.Append(", Name = " + GetLogString(xRef.Name));
      builder.Append(string.Format(", NetID = {0}", xRef.NetId));
      builder.Append(string.Format(", OperationID = {0}", xRef.OperationId));
      builder.Append(string.Format(", UID = {0}", xRef.UId));
      builder.Append(string.Format(", XRefHidden = {0}", xRef.Hidden));
      builder.Append(")");

      // The location is written one level below printingLevel, so callers pass their own level and
      // get the entry nested under their heading.
      stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + builder.ToString());
    }

    #endregion

    #region Container Info

    /// <summary>
    /// Logs the content of <see cref="PartDataCurrent"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="partData">Part data to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogPartData(StreamWriter stream, PartDataCurrent partData, uint printingLevel)
    {
      string preambleOfLevel = GetPreambleForLevel(printingLevel);
      // The empty line separates each part's block from the previous output in the file.
      stream.WriteLine();
      stream.WriteLine(preambleOfLevel + "CommentId = " + GetLogString(partData.CommentId));
      stream.WriteLine(preambleOfLevel + "CommentString = " + GetLogString(partData.CommentString));
      stream.WriteLine(preambleOfLevel + "DisableENO = " + GetLogString(partData.DisableENO));
      LogEquation(stream, partData.Equation, printingLevel);
      stream.WriteLine(preambleOfLevel + "Gate = " + GetLogString(partData.Gate));
      LogConnections(stream, "InvisibleConnections", partData.InvisibleConnections, printingLevel);
      stream.WriteLine(preambleOfLevel + "Layer = " + GetLogString(partData.Layer));
      LogConnections(stream, "NegatedConnections", partData.NegatedConnections, printingLevel);
      LogTemplateCardinalities(stream, partData.TemplateCardinalities, printingLevel);
      LogTemplateOperation(stream, partData.TemplateOperations, printingLevel);
      LogTemplateTypes(stream, partData.TemplateTypes, printingLevel);
      stream.WriteLine(preambleOfLevel + "UId = " + GetLogString(partData.UId));
      stream.WriteLine(preambleOfLevel + "ViewInfo = " + GetLogString(partData.ViewInfo));

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="EquationContainerCurrent"/>.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="equation">Equation to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogEquation(StreamWriter stream, EquationContainerCurrent equation, uint printingLevel)
    {
      string preamble = GetPreambleForLevel(printingLevel);
      if (equation == null)
      {
        // A null equation is logged on a single line in the same "= 'null'" form as the scalar
        // fields, rather than as a heading with child lines.
        stream.WriteLine(preamble + "Equation = 'null',");
      }
      else
      {
        stream.WriteLine(preamble + "Equation: ");
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Valid = " + GetLogString(equation.Valid));
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Equation = " + GetLogString(equation.Equation));
      }

      return true;
    }

    /// <summary>
    /// Logs the content of connections of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="name">Name preamble to log.</param>
    /// <param name="connections">Connections to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogConnections(StreamWriter stream, string name, IList<ConnectionToPartDataCurrent> connections, uint printingLevel)
    {
      int count = (connections != null) ? connections.Count : 0;
      // Connection names are written on the same line as the count, each followed by ", ",
      // including the last one. Example: two connections "in1" and "in2" give "Count = 2(in1, in2,
      // )".
      stream.Write(GetPreambleForLevel(printingLevel) + string.Format("{0}: Count = {1}", name, count));
      if (count > 0)
      {
        stream.Write("(");
        foreach (ConnectionToPartDataCurrent connection in connections)
        {
          stream.Write(connection.ConnectionName + ", ");
        }

        stream.Write(")");
      }

      // The line is ended here for both the empty and the filled case, so the next entry always
      // starts on a new line.
      stream.WriteLine();

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="TemplateCardinalityCurrent"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="templateCardinalities">Template cardinality to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogTemplateCardinalities(StreamWriter stream, IList<TemplateCardinalityCurrent> templateCardinalities, uint printingLevel)
    {
      int count = (templateCardinalities != null) ? templateCardinalities.Count : 0;
      // The count line is always written, even for an empty or null list, so the log shows the
      // list was checked.
      stream.WriteLine(GetPreambleForLevel(printingLevel) + string.Format("TemplateCardinalities: Count = {0}", count));
      if (count > 0)
      {
        string preamble2 = GetPreambleForLevel(printingLevel + 1);
        foreach (TemplateCardinalityCurrent templateTypeContainer in templateCardinalities)
        {
          stream.WriteLine(preamble2 + "Name = " + GetLogString(templateTypeContainer.Name)
                            + ", Cardinality = " + GetLogString(templateTypeContainer.Cardinality));
        }
      }

      return true;
    }

    /// <summary>
    /// Logs template operation.
    /// </summary>
    /// <param name="stream"> Stream to log to. </param>
    /// <param name="templateOperations"> Template operations. </param>
    /// <param name="printingLevel"> Printing level. </param>
    /// <returns> True if logged. </returns>
    private static bool LogTemplateOperation(StreamWriter stream, IList<TemplateOperationCurrent> templateOperations, uint printingLevel)
    {
      int count = (templateOperations != null) ? templateOperations.Count : 0;
      // The heading is written in the singular, "TemplateOperation", unlike the other list
      // headings; searches of the log have to match that spelling.
      stream.WriteLine(GetPreambleForLevel(printingLevel) + string.Format("TemplateOperation: Count = {0}", count));
      if (count > 0)
      {
        string preamble2 = GetPreambleForLevel(printingLevel + 1);
        foreach (TemplateOperationCurrent templateOperation in templateOperations)
        {
          stream.WriteLine(preamble2 + "Name = " + GetLogString(templateOperation.Name)
                            + ", Operation = " + GetLogString(templateOperation.Operation));
        }
      }

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="TemplateTypeCurrent"/>.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="templateTypes">Template variables to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogTemplateTypes(StreamWriter stream, IList<TemplateTypeCurrent> templateTypes, uint printingLevel)
    {
      int count = (templateTypes != null) ? templateTypes.Count : 0;
      stream.WriteLine(GetPreambleForLevel(printingLevel) + string.Format("TemplateTypes: Count = {0}", count));

      if (count > 0)
      {
        string preamble2 = GetPreambleForLevel(printingLevel + 1);
        foreach (TemplateTypeCurrent templateTypeContainer in templateTypes)
        {
          stream.WriteLine(preamble2 + "Name = " + GetLogString(templateTypeContainer.Name)
                            + ", Auto = " + GetLogString(templateTypeContainer.Auto)
                            + ", Type = " + GetLogString(templateTypeContainer.Type));
        }
      }

      return true;
    }

    /// <summary>
    /// Gets log string for type.
    /// </summary>
    /// <param name="type"> Type to get string for. </param>
    /// <returns> String for log. </returns>
    private static string GetLogString(ISplSwType type)
    {
      // Unlike the other overloads there is no null check, so a null type throws here; every type
      // passed to this overload must be set.
      return "(" + "Rid" + "=" + type.Rid
            + ", " + "TypeClass" + "=" + type.TypeClass
            + ", " + "Name" + "=" + GetLogString(type.Name) + ")";
    }

    /// <summary>
    /// Logs the content of <see cref="CallPartDataCurrent"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="callPartData">Call part data to log.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogCallPartData(StreamWriter stream, CallPartDataCurrent callPartData, uint printingLevel)
    {
      string preamble = GetPreambleForLevel(printingLevel);
      // Reference ids are written through the int? overload, so a missing id shows as 'null'
      // rather than 0.
      stream.WriteLine(preamble + "BlockInterfaceInfoIdentRefId = " + GetLogString(callPartData.BlockInterfaceInfoIdentRefId));
      LogEmbeddedReference(stream, "CodeBlockReference", (ILogContentCurrent)callPartData.CodeBlockReference, printingLevel);
      LogEmbeddedReference(stream, "DataBlockReference", (ILogContentCurrent)callPartData.DataBlockReference, printingLevel);
      stream.WriteLine(preamble + "DisplayName = " + GetLogString(callPartData.DisplayName));

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="InstructionPartDataCurrent"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to log to.</param>
    /// <param name="instructionPartData">Instruction part data to log.</param>
    /// <param name="printingLevel">Printing level to add as preamble.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    public static bool LogInstructionPartData(StreamWriter stream, InstructionPartDataCurrent instructionPartData, uint printingLevel)
    {
      string preamble = GetPreambleForLevel(printingLevel);
      // Embedded references are logged before the scalar fields; their nested lines come first in
      // this part's block.
      LogEmbeddedReference(stream, "InstanceReference", (ILogContentCurrent)instructionPartData.InstanceReference, printingLevel);
      stream.WriteLine(preamble + "InstructionIdentRefId = " + GetLogString(instructionPartData.InstructionIdentRefId));
      stream.WriteLine(preamble + "IsEnoPinDisplayed = " + GetLogString(instructionPartData.IsEnoPinDisplayed));
      stream.WriteLine(preamble + "IsEnPinDisplayed = " + GetLogString(instructionPartData.IsEnPinDisplayed));
      stream.WriteLine(preamble + "Name = " + GetLogString(instructionPartData.Name));

      return true;
    }

    /// <summary>
    /// Logs the content of <see cref="ILogContentCurrent"/> of a container.
    /// </summary>
    /// <param name="stream">Stream to log to.</param>
    /// <param name="name">Name preamble of embedded references.</param>
    /// <param name="printingLevel">Printing level to use in pre amble.</param>
    /// <param name="embeddedReference">Embedding to log.</param>
    /// <returns>
    /// <code>true</code>, if logging succeeded,
    /// <code>false</code>, otherwise.
    /// </returns>
    private static bool LogEmbeddedReference(StreamWriter stream, string name, ILogContentCurrent embeddedReference, uint printingLevel)
    {
      string preamble = GetPreambleForLevel(printingLevel);
      if (embeddedReference == null)
      {
        stream.WriteLine(preamble + name + " = 'null'");
      }
      else
      {
        stream.WriteLine(preamble + name + ":");
        // The referenced object writes its own content one level deeper, so its lines appear under
        // the "name:" heading.
        embeddedReference.Log(stream, printingLevel + 1);
      }

      return true;
    }

    #endregion

    /// <summary>
    /// Getter for preamble of specific lavel.
    /// </summary>
    /// <param name="level"> Level. </param>
    /// <returns> Pramble. </returns>
    public static string GetPreambleForLevel(uint level)
    {
      // All indentation comes from this shared instance, which was built with four spaces as the
      // unit; with that unit, level 2 is expected to yield eight spaces.
      return m_PreamblePerLevel.GetPreambleForLevel(level);
    }

    /// <summary>
    /// Checks if the log directory exists, if not creates it
    /// </summary>
    /// <returns>
    ///   <c>true</c> if all pre conditions are met;
    ///   otherwise returns <c>false</c>.
    /// </returns>
    public static bool EnsureLogDirectoryExists()
    {
      try
      {
        string logFolderPath = LoggerConfig.LogDirectory;

        // Directory.CreateDirectory also creates missing parent folders and does nothing if the
        // folder already exists, so this check only saves a call and a second caller racing here
        // does no harm.
        if (!Directory.Exists(logFolderPath))
        {
          Directory.CreateDirectory(logFolderPath);
        }

        // Only these three exception types are turned into false; any other exception, such as an
        // invalid path argument, still reaches the caller.
        return true;
      }
      catch (DirectoryNotFoundException)
      {
        // This will occur if the system is not correctly configured or something is off. 
        // Since we need to be independent of the system structure we just handle this fail here.
        return false;
      }
      catch (IOException)
      {
        // IO error occured, can be disk not writable
        return false;
      }
      catch (UnauthorizedAccessException)
      {
        // User has not the right to write to the directory
        return false;
      }
    }

    public static string GetLogFileName(string filePreamble)
    {
      // File names start with the UTC tick count, so files from one folder sort by creation time,
      // and two files with the same preamble differ as long as they are not made within the same
      // tick. Example: ticks 638000000000000000 and preamble "_Save" give
      // "638000000000000000_Save.txt" under the configured log directory.
      var currentTick = DateTime.UtcNow.Ticks;
      string processedFileName = $"{currentTick}{filePreamble}.txt";

      // The directory is not created here; callers that write to this path need
      // EnsureLogDirectoryExists to have returned true first, or opening the file will fail.
      return Path.Combine(LoggerConfig.LogDirectory, processedFileName);
    }

    #endregion
  }
}
