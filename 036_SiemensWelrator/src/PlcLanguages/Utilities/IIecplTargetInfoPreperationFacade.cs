using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  ///     This interface provides functionality regarding iec pl preperations.
  /// </summary>
  public interface IIecplTargetInfoPreperationFacade
  {
    /// <summary>
    /// Prepares the target info lookup.
    /// </summary>
    /// <param name="controllerTarget">The controller target.</param>
    /// <param name="plc">The PLC.</param>
    void PrepareTargetInfoLookup(ICoreObject controllerTarget, ITargetInfoContainer plc);
  }
}
