using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// Reads live operand values from a controller. Call Init first. CanMonitor checks that the
  /// operand is legal to monitor; IsMonitorSupported asks whether the target itself monitors it. In
  /// the batch overload, the int keys of the dictionaries pair each operand with its result, and
  /// the single overload uses uid the same way.
  /// </summary>
  public interface IMonitorHandler : IDisposable
  {
    /// <summary>
    /// Initializes the specified core object.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>  <c>true</c> if [is init done] [the specified core object]; otherwise, <c>false</c></returns>
    bool Init(ICoreObject coreObject);

    /// <summary>
    /// Determines whether the specified operand is legal for monitoring.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>
    ///   <c>true</c> if the specified operand is legal for monitoring; otherwise, <c>false</c>.
    /// </returns>
    bool CanMonitor(IOperand operand);

    /// <summary>
    /// Determines whether or not the specified operand is monitored.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>
    ///   <c>true</c> if the specified operand is monitored by Target. Otherwise, the method returns <c>false</c>.
    /// </returns>
    bool IsMonitorSupported(IOperand operand);

    /// <summary>
    /// Monitors the specified operand.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>result</returns>
    bool Monitor(IOperand operand, int uid, MonitorResultHandler jobResultAsync, out IDebugValue result);

    /// <summary>
    /// Monitors the specified operands.
    /// </summary>
    /// <param name="operands">The operands.</param>
    /// <returns>result</returns>
    bool Monitor(Dictionary<int, IOperand> operands, MonitorMultiResultHandler jobResultAsync, out Dictionary<int, IDebugValue> results);
  }
}
