namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Defines where to get the variables value from.
  /// Part of <see cref="DebugInformationHelper"/>
  /// Used by <see cref="IDebugValueForRecalculationCreator"/>
  /// </summary>
  internal enum DebugValueForRecalculationDataSource
  {
    /// <summary>
    /// If used with <see cref="IDebugValueForRecalculationCreator.AddOperandInfo"/> this will create an <see cref="Operand"/>
    /// If used with <see cref="IDebugValueForRecalculationCreator.AddExpressionInfo"/> this will create an <see cref="Expression"/>
    /// </summary>
    None,

    /// <summary>
    /// Considered source:
    /// <see cref="DebugInformationHelper.DIPos.DIWithValueFromPLC"/>
    /// </summary>
    PLC,

    /// <summary>
    /// Considered source:
    /// <see cref="DebugInformationHelper.DIPos.DIWithCalculatedValueAssociatedWithLiteralValue"/>
    /// <see cref="DebugInformationHelper.DIPos.DIWithCalculatedValueAssociatedWithMLFBExpression"/>
    /// <see cref="DebugInformationHelper.DIPos.DIWithCalculatedValueAssociatedWithOperatorString"/>
    /// </summary>
    Calculated
  }
}
