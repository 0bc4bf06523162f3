using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Contract for Debug Information blocks o0k84f.
  /// </summary>
  internal interface IDebugBlockInformationCreatorClassic : IDebugBlockInformationCreator
  {
    /// <summary>
    /// Performs classic classic debug info creation for block.
    /// </summary>
    /// <remarks>
    /// Only used for classic blocks!!!
    /// </remarks>
    void DoPostBlockCompileProcedures(ICompileUnit[] compileUnits,
        int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit,
        int mc7OffsetOfLastStatement, int mc7LengthOfLastStatement);

  }
}
