using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Monitoring
{
    /// <summary>
    /// Represents the base of a single online value.
    /// </summary>
    public interface IOnlineValueBase
    {
        /// <summary>
        /// Gets a value indicating whether the value is valid (in the correct state).
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets a value indicating whether the value is out of date.
        /// </summary>
        bool IsValueOutOfDate { get; }
    }

    /// <summary>
    /// Represents a online-value (bool IsActive) and the corresponding string representation.
    /// </summary>
    public interface IOnlineValue : IOnlineValueBase
    {
        /// <summary>
        /// Gets if an element is active or not.
        /// </summary>
        bool? IsActive { get; }

        /// <summary>
        /// Gets the online value as a readable string.
        /// </summary>
        string DisplayString { get; }
    }

    /// <summary>
    /// A monitoring service, allowing to handle some cem debug job. Operates like an "factory" for jobs.
    /// </summary>
    public interface ICemMonitoringService
    {
        /// <summary>
        /// Initializes the service with a debug trigger.
        /// </summary>
        /// <param name="trigger">OMS trigger.</param>
        bool Initialize(IDebugTrigger trigger);

        /// <summary>
        /// Creates a new debug-job, bound to the specified watch job.
        /// </summary>
        /// <param name="job">The underlying job created by the PL-Debug API.</param>
        ICemDebugJob CreateJob(IDebugWatchJob job);

    }

    /// <summary>
    /// Monitoring modes. The values are implicit, 0 and 1, so reordering them changes their
    /// numbers.
    /// </summary>
    public enum MonitoringMode
    {
        ResultState,
        ProgramState,
    }

    /// <summary>
    /// Represents a cem debug job.
    /// </summary>
    /// <remarks>
    /// Jobs are sort of "factories" for states.
    /// </remarks>
    public interface ICemDebugJob
    {
        /// <summary>
        /// Requests the entire cem matrix state.
        /// </summary>
        /// <returns>Infos about the job which has been added to the oms job.</returns>
        AppendJobResult RequestMatrixState();

        /// <summary>
        /// Requests the state of a single cem model element detail.
        /// </summary>
        /// <param name="modelId">The model id of the cem model element.</param>
        /// <param name="monitoringDetail">The detail level to be monitored.</param>
        /// <returns>Infos about the job which has been added to the oms job.</returns>
        AppendJobResult RequestDetailState(ICemModelId modelId, MonitorValueDetail monitoringDetail);

        /// <summary>
        /// Start the underlying OMS job for periodically reading monitoring data.
        /// </summary>
        /// <returns>An instance of a state to provide the online-/monitoring state.</returns>
        ICemMonitoringState Start();

        /// <summary>
        /// Cancels the underlying OMS job.
        /// </summary>
        void Cancel();

    }

    /// <summary>
    /// Represents the current online-/monitoring state.<br/>
    /// The instance of a resultstate provide a property getter for electical states for each element.
    /// </summary>
    public interface ICemMonitoringState : IDisposable
    {
        /// <summary>
        /// Gets the online state for the entire CEM program.
        /// </summary>
        /// <seealso cref="Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Monitoring.ICemMatrixState"/>
        ICemMatrixState TryGetMatrixState();

        /// <summary>
        /// Gets the current state for a single element, identified by a unique <see cref="ICemModelId"/>.
        /// </summary>
        /// <param name="modelId">The unique id of the model element.</param>
        /// <param name="detail">The intersection/detail-level of the query.</param>
        IOnlineValue TryGetElementState(ICemModelId modelId, MonitorValueDetail detail);

        /// <summary>
        /// Refreshes the underlying OMS job.
        /// </summary>
        void Refresh();
    }

    /// <summary>
    /// Represents the active states of causes and effects, addressed by their index.
    /// </summary>
    /// <seealso cref="ICemMonitoringState.Refresh"/>
    public interface ICauseEffectStateByIndex : IOnlineValueBase
    {
        /// <summary>
        /// Gets a value indicating whether the cause with the given index is active.
        /// </summary>
        bool IsCauseActive(int causeIdx);

        /// <summary>
        /// Gets a value indicating whether the effect with the given index is active.
        /// </summary>
        bool IsEffectActive(int effectIdx);
    }

    /// <summary>
    /// Represents a single interseaction online state/value.
    /// </summary>
    public enum IntersectionState
    {
        /// <summary>
        /// Undefined state.
        /// </summary>
        Undef,
        /// <summary>
        /// "inactive (history)" state.
        /// </summary>
        S_Inactive_History,
        /// <summary>
        /// "inactive" state.
        /// </summary>
        S_Inactive,
        /// <summary>
        /// "partial (history)" state.
        /// </summary>
        S_Partial_History,
        /// <summary>
        /// "partial" state.
        /// </summary>
        S_Partial,
        /// <summary>
        /// "partial (other is positive)" state.
        /// </summary>
        S_Partial_OtherPositive,
        /// <summary>
        /// "active" state.
        /// </summary>
        S_Active,
        /// <summary>
        /// "inactive" state.
        /// </summary>
        R_Inactive,
        /// <summary>
        /// "partial" state.
        /// </summary>
        R_Partial,
        /// <summary>
        /// "partial (other is positive)" state.
        /// </summary>
        R_Partial_OtherPositive,
        /// <summary>
        /// "partial (other is active reset)" state.
        /// </summary>
        R_Partial_OtherActiveR,
        /// <summary>
        /// "active" state.
        /// </summary>
        R_Active,
        /// <summary>
        /// "active (other is positive)" state.
        /// </summary>
        R_Active_OtherPositive,
        /// <summary>
        /// "negative" state.
        /// </summary>
        N_Negative,
        /// <summary>
        /// "negative (other is positive)" state.
        /// </summary>
        N_Negative_OtherPositive,
        /// <summary>
        /// "negative (other is active reset)" state.
        /// </summary>
        N_Negative_OtherActiveR,
        /// <summary>
        /// "partial" state.
        /// </summary>
        N_Partial,
        /// <summary>
        /// "partial (other is positive)" state.
        /// </summary>
        N_Partial_OtherPositive,
        /// <summary>
        /// "partial (other is active reset)" state.
        /// </summary>
        N_Partial_OtherActiveR,
        /// <summary>
        /// "positive" state.
        /// </summary>
        N_Positive,
        /// <summary>
        /// "positive (other is positive set)" state.
        /// </summary>
        N_Positive_OtherPositiveS,
    }

    /// <summary>
    /// Represents the online-/monitoring matrix state.<br/>
    /// The instance of a resultstate provide a property getter for (intersection/line) states for each element.
    /// </summary>
    public interface ICemMatrixState : ICauseEffectStateByIndex, IOnlineValueBase
    {
        /// <summary>
        /// Gets a value indicating whether the cause or effect is active.
        /// </summary>
        /// <param name="causeOrEffectId">The unique id of the module element.</param>
        /// <returns>A boolean value indiciating the electrical state of the cause or effect element.</returns>
        bool IsCauseOrEffectActive(ICemModelId causeOrEffectId);

        /// <summary>
        /// Gets the state of an intersection.
        /// </summary>
        /// <param name="intersectionId">The unique id of the module element.</param>
        /// <returns>An enum value indicating the intersection state.</returns>
        IntersectionState GetIntersectionState(ICemModelId intersectionId);
    }

    /// <summary>
    /// Represents the levels of detail for monitored values.
    /// </summary>
    public enum MonitorValueDetail
    {
        /// <summary>
        /// Evaliation of the cause time level.
        /// </summary>
        Cause_ActiveTime,
        /// <summary>
        /// Evaliation of the cause function state.
        /// </summary>
        Cause_FunctionActiveState,
        /// <summary>
        /// Evaliation of the cause time-function state.
        /// </summary>
        Cause_TimerFunctionActiveState,
        /// <summary>
        /// Evaliation of the cause time-function counter.
        /// </summary>
        Cause_TimerElapsedTime,
        /// <summary>
        /// Evaliation of the effect time level.
        /// </summary>
        Effect_ActiveTime, 
        /// <summary>
        /// Evaliation of a operan state.
        /// </summary>
        Operand_State,
    }

    /// <summary>
    /// Force state of an operand.
    /// </summary>
    [Flags]
    public enum OperandForceState
    {
        /// <summary>
        /// No operand or operand without force.
        /// </summary>
        None = 0,
        /// <summary>
        /// Partial force
        /// </summary>
        Partial = 1 << 1,
        /// <summary>
        /// Full force
        /// </summary>
        Full = 1 << 2,
        /// <summary>
        /// (Operand forced by itself.) Self force doesn't necessarily mean it can't be a full force as well at the same time.
        /// </summary>
        Self = 1 << 3,

        /// <summary>
        /// Error
        /// </summary>
        Error = 1 << 4
    }

    /// <summary>
    /// Represents the service to provide the force state of every operand in the CEM program
    /// </summary>
    public interface IOperandForceStateService
    {
        /// <summary>
        /// Returns the force state of the passed operand.
        /// </summary>
        /// <param name="operandUsage">The operand for which the force state should be returned</param>
        /// <returns>Returns the force state of the passed operand.</returns>
        OperandForceState GetOperandForceState(IOperandUsage operandUsage);
    }

    /// <summary>
    /// Creates the online-/debug-monitoring service for a codeblock.
    /// </summary>
    public interface ICemMonitoringServiceFactory
    {
        /// <summary>
        /// Creates the online-/debug-monitoring service for a codeblock.
        /// </summary>
        /// <param name="codeBlock">The codeblock.</param>
        ICemMonitoringServiceAccess CreateMonitoringService(ICodeBlock codeBlock);

        /// <summary>
        /// Creates an instance of the IOperandForceStateService
        /// </summary>
        /// <returns>An instance of the IOperandForceStateService.</returns>
        IOperandForceStateService CreateOperandForceStateService();
    }
}
