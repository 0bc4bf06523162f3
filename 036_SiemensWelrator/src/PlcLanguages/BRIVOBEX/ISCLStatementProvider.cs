using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
  /// <summary>
  /// This interface is used to take influence on the BRIVOBEX statement creation
  /// </summary>
  public interface ISCLStatementProvider
  {
    /// <summary>
    /// Creates the statement for the given compile unit.
    /// </summary>
    /// <param name="compileUnit">The compile unit.</param>
    /// <returns>null if no IBrivobexStatement could be created and set for the passed compileUnit - else a valid and set IBrivobexStatement</returns>
    ISCLReturnStatement GetStatementForCompileUnit(ICompileUnit compileUnit);
  }
}
