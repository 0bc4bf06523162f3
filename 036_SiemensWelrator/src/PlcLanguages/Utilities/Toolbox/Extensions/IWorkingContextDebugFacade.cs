using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// Checks whether a working context is a test context, so code can branch on it.
  /// </summary>
  public interface IWorkingContextDebugFacade
  {
    /// <summary>
    ///   Determines whether the working context operates 'under test'.
    ///   This is a special type of context which is used for testing purposes.
    /// </summary>
    /// <param name="wc">core object functioning as a working context</param>
    /// <returns>
    ///   <c>true</c> if is under test; otherwise, <c>false</c>.
    /// </returns>
    bool IsUnderTest(IWorkingContext wc);
  }
}
