using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// STL compiler that also collects debug information per statement.
  /// </summary>
  internal interface IAwlStatementCompilerForDebugInfo : IAwlStatementCompilerInternal
  {
    /// <summary>
    /// The DebugInfo collector
    /// </summary>
    IDebugUnitInformationCreator DebugUnitInformationCreator { get; set; }

    /// <summary>
    /// Compile an STL program with DI information
    /// </summary>
    /// <param name="deleteStatementsAfterCompile">to clean up memory</param>
    bool Compile(bool deleteStatementsAfterCompile);
  }
}
