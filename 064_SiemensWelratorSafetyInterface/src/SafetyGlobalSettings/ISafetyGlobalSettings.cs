using System;

namespace Siemens.Welrator.Safety.Interface.SafetyGlobalSettings
{
  /// <summary>
  /// Global switches for the safety program that other parts observe.
  /// </summary>
  public interface ISafetyGlobalSettings
  {
    /// <summary>
    /// Indicates whether safety software is changeable at the moment.
    /// Normally software can be changed by future additions, so it is read-only to the environment.
    /// However can set to true by serializer to convert block s,
    /// sets it back to false after the block conversion is ready.
    /// </summary>
    bool SafetyModificationsPossible { get; set; }
    /// <summary>
    /// Raised when SafetyModificationsPossible changes, so listeners can refresh their editability
    /// state.
    /// </summary>
    event EventHandler<EventArgs> SafetyModificationsPossibleChanged;

    /// <summary>
    /// User name recorded in the F-change history.
    /// </summary>
    string UsernameForFChangeHistory { get; set; }
  }
}
