namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.ValueFormatting;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using System.Collections.Generic;

  /// <summary>
  /// What the debugger of a controller supports (a feature set of its PLC info, DebugFeatureSet): the formats of
  /// operand values and whether breakpoints can be set.
  /// </summary>
  internal interface IDebugFeatureSet : IDebugDataAddressFormatDefinitions
  {
    Format GetDefaultFormat(TypeClass operandType, OperandRange operandRange);

    Format GetDefaultFormat(ISplTypeInfo typeInfo, OperandRange operandRange);

    IList<Format> GetPossibleFormatList(TypeClass operandType, OperandRange operandRange);

    FormatFlags GetDefaultFormatFlags(Format format);

    bool AreBreakpointsSupported();
  }
}
