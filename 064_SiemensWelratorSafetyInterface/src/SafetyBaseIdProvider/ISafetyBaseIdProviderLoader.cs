using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Interface.SafetyBaseIdProvider
{
  /// <summary>
  /// Loader that creates the safety base id; the outcome is reported as a command return code.
  /// </summary>
  public interface ISafetyBaseIdProviderLoader
  {
    /// <summary>
    /// Generates the safety base id.
    /// </summary>
    CommandReturnCodes GenerateBaseId();
  }
}
