using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
   /// <summary>
   /// Interface to allow BRIVOBEX specific consistency checks for compile units of a block.
   /// Used by BlockLogicService
   /// </summary>
  public interface IBrivobexConsistencyCheckHelper
  {
    /// <summary>
    /// Check if compile unit is consistent.
    /// </summary>
    /// <param name="compileUnit">The compile unit to check.</param>
    /// <returns>True if consistent, false if inconsistent</returns>
    bool IsCompileUnitConsistent(ICompileUnit compileUnit);

  }
}
