using Siemens.Automation.Lang.BlockLogic.Core.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Utility class to map between PLBOptimization (Use this one) and internal optimization setting (Less abstraction, don't use it).
  /// </summary>
  public static class OptimizationMapper
  {
    /// <summary>
    /// Map function from the <see cref="Optimization"/> enum to a boolean value
    /// </summary>
    /// <returns>
    /// True if <paramref name="opt"/> is set to Optimization.
    /// False otherwise.
    /// </returns>
    public static bool OptimizationToBool(Optimization opt)
    {
      // Any value other than the two handled members falls through to the exception.
      switch (opt)
      {
        case Optimization.NotOptimized:
          return false;
        case Optimization.Optimized:
          return true;
      }
      throw new System.InvalidOperationException(string.Format("Invalid value for Optimization: {0}.", opt));
    }

    /// <summary>
    /// Map function from a boolean value to a <see cref="Optimization"/> enum
    /// </summary>
    /// <returns>
    /// Optimization.Optimized if <paramref name="opt"/> is set to true.
    /// Optimization.NotOptimized otherwise.
    /// </returns>    
    public static Optimization BoolToOptimization(bool opt)
    {
      // Total mapping; it never throws, unlike OptimizationToBool.
      return opt ? Optimization.Optimized : Optimization.NotOptimized;
    }
  }
}
