using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  ///   Provides functionality regarding iecpl safety
  /// </summary>
  public interface IIecplSafetyFacade
  {
    /// <summary>
    /// Determines whether the specified block is a safety block.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>
    ///   <c>true</c> if the specified block is a safety block; otherwise, <c>false</c>.
    /// </returns>
    bool IsFailsafeBlock(IBlock block);

    /// <summary>
    /// Determines whether [is failsafe compliant] [the specified user data type].
    /// </summary>
    /// <param name="userDataType">Type of the user data.</param>
    /// <returns>
    ///   <c>true</c> if [is failsafe compliant] [the specified user data type]; otherwise, <c>false</c>.
    /// </returns>
    bool IsFailsafeCompliant(IUserDataType userDataType);

    /// <summary>
    /// Gets the F-system property.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns>property value (or default value, if anything fails)</returns>
    bool GetFSystemProperty(IBlock block, string propertyName, bool defaultValue = false);
  }
}
