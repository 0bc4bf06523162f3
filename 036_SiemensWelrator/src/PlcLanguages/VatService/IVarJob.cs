using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// A monitor, modify or force job over a set of lines. The regions group its steps as Install,
  /// Start, Stop and Remove, and results arrive through JobResultAsync.
  /// </summary>
  public interface IVarJob
  {
    /// <summary>
    /// Get the values of the job
    /// </summary>
    List<IVarLine> VarValues { get; }

    /// <summary>
    /// Gets the Offlinevalues of the job
    /// </summary>
    List<IVarLine> OfflineVarValues { get; }

    /// <summary>
    /// Gets the type of the var job.
    /// </summary>
    /// <value>The type of the var job.</value>
    VatJob VarJobType { get; }

    #region asynchronous messages and results

    /// <summary>
    /// Event to communicate jobresults to
    /// </summary>
    event JobResultHandler JobResultAsync;

    #endregion

    #region Install Start Stop Remove

    /// <summary>
    /// Installs the job
    /// </summary>
    void Install();

    /// <summary>
    /// Starts the job
    /// </summary>
    void Start();

    /// <summary>
    /// Stops the job
    /// </summary>
    void Stop();

    /// <summary>
    /// Removes the job
    /// </summary>
    void Remove();

    #endregion
  }
}
