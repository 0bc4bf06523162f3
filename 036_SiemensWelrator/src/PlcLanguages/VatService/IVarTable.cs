using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// A watch table: its lines, its monitor, modify and force jobs, and the state of the peripheral
  /// outputs. While peripheral outputs are enabled, modify and force cannot guarantee that
  /// calculated PQ values are written. Disabling them lets PQ values be set by hand without being
  /// overwritten by the cyclic calculation. StartJobs and SingleShot take their wait time in
  /// seconds. Results arrive through the per-job events.
  /// </summary>
  public interface IVarTable : IVarTableLayout, System.IDisposable
  {
    /// <summary>
    /// Gets the service.
    /// </summary>
    IVatService Service { get; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets the opt.
    /// </summary>
    MonitoringOptimizationLevel OptimizeLevel { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is public.
    /// </summary>
    bool IsGlobal { get; }

    /// <summary>
    /// Gets a value indicating whether this instance contains a monitoring job.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is monitoring; otherwise, <c>false</c>.
    /// </value>
    bool IsMonitoring { get; }

    /// <summary>
    /// Gets a value indicating whether this instance contains a modify job.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is modifying; otherwise, <c>false</c>.
    /// </value>
    bool IsModifying { get; }

    /// <summary>
    /// Gets the forcing.
    /// </summary>
    bool IsForcing { get; }

    /// <summary>
    /// Gets a value indicating whether [is peripheral outputs enabled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [is peripheral outputs enabled]; otherwise, <c>false</c>.
    /// </value>
    bool IsPeripheralOutputsEnabled { get; }

    /// <summary>
    /// Gets a value indicating whether the table contains failsafe operands for a modify job
    /// </summary>
    /// <value>
    /// <c>true</c> if running modify jobs contain failsafe operands; otherwise, <c>false</c>.
    /// </value>
    bool RunningModifyJobsContainFailsafeOperands { get; }

    /// <summary>
    /// Gets the varlines.
    /// </summary>
    IVarLineCollection VarLineCollection { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is peripheral output disabling.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is peripheral output disabling; otherwise, <c>false</c>.
    /// </value>
    bool DisablesPeripheryOutputs { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the table is read only or editable.
    /// </summary>
    bool IsReadOnly { get; set; }

    /// <summary>
    /// Gets the device.
    /// </summary>
    IVatDevice Device { get; }

    /// <summary>
    /// Gets a collection of trigger Names.
    /// </summary>
    /// <returns>collection of trigger names</returns>
    IList GetTriggerNames();

    /// <summary>
    /// Starts the job with corresponding number
    /// one of monitor, modify
    /// </summary>
    /// <param name="iJob">The type of job to start.</param>
    /// <param name="iWaitTime">waittime in seconds for start waiting.</param>
    void StartJobs(VatJob iJob, int iWaitTime = 0);

    /// <summary>
    /// Stops the job with corresponding number
    /// </summary>
    /// <param name="iJob">The type of job to stop.</param>
    void StopJobs(VatJob iJob);

    /// <summary>
    /// Switches the table into periphery access enabled state
    /// This setting allows the live observation of the peripheral outputs (PQ)
    /// Being in this state, modify and force jobs will not have the guarantee, that the current calculated
    /// periphery out values are written to the operands.
    /// </summary>
    void EnablePeripheralOutputs();

    /// <summary>
    /// Switches the table into periphery access disabled state
    /// This setting allows to controle the PQ values manually, at time they are not
    /// supplanted during normal cyclic caclualion.
    /// </summary>
    void DisablePeripheralOutputs();

    /// <summary>
    /// Executes the job once for the given lines
    /// </summary>
    void SingleShot(VatJob iJob, int iWaitTime, IVarLine[] lines);

    /// <summary>
    /// Gets the var job state.
    /// </summary>
    /// <param name="iJob">The job.</param>
    /// <returns>the state of the job</returns>
    VatJobState GetJobState(VatJob iJob);

    /// <summary>
    /// Creates a new varline and appends it.
    /// </summary>
    IVarLine NewLine();

    /// <summary>
    /// Deletes varline
    /// </summary>
    void DeleteLine(IVarLine line);

    /// <summary>
    /// Deletes a given range of lines
    /// </summary>
    void DeleteRange(IList<IVarLine> lines);

    /// <summary>
    /// Gets the current size of all varlines.
    /// </summary>
    int GetSize();

    /// <summary>
    /// Gets the job size of varlines for given job
    /// </summary>
    int GetJobSize(VatJob iJob);

    /// <summary>
    /// Gets a value indicating whether the collision of a varlinelist is changed.
    /// </summary>
    /// <param name="iJob">The iJob.</param>
    /// <returns>
    ///   <c>true</c> if the collision of a varlinelist is changed; otherwise, <c>false</c>.
    /// </returns>
    bool IsCollisonChanged(VatJob iJob);

    /// <summary>
    /// Gets the var line by UID. If it does not exist, returns <c>null</c>.
    /// </summary>
    /// <param name="uid">The uid.</param>
    /// <returns>The VarLine (otherwise <c>null</c>)</returns>
    IVarLine GetVarLineByUid(int uid);

    /// <summary>
    /// Event to communicate device or connection status changes
    /// </summary>
    event DeviceResultHandler DeviceResultEvent;

    /// <summary>
    /// Event to communicate job results async
    /// </summary>
    event JobResultHandler MonitorJobResultEvent;

    /// <summary>
    /// Event to communicate job results async
    /// </summary>
    event JobResultHandler ModifyJobResultEvent;

    /// <summary>
    /// Event to communicate job results async
    /// </summary>
    event JobResultHandler ForceJobResultEvent;

    /// <summary>
    /// Event to notify of table deletion
    /// </summary>
    event VarTableEventHandler VarTableDeletedEvent;

    /// <summary>
    /// Event to notify VarTable changes to GUI
    /// </summary>
    event VarTableEventHandler VarTableChangedEvent;

    /// <summary>
    /// Event to notify VarTable changes of ReadOnly Property 
    /// </summary>
    event VarTableReadOnlyChangedEventHandler VarTableReadOnlyChangedEvent;
  }
}
