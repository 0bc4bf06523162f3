using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Trace job configured by samples, triggers and displacement before it is installed.
/// </summary>
[PublicUse()]
public interface IDebugTraceJob : IDebugJob, IDebugCommonTraceJob
{
    uint TraceNumber { get; set; }
    /// <summary>
    /// Must not exceed MaxSamples, which depends on the device.
    /// </summary>
    uint Samples { get; set; }

    uint MaxSamples { get; }
    IDebugTrigger StartTrigger { get; set; }

    IDebugTrigger EndTrigger { get; set; }

    /// <summary>
    /// Moves the recording window relative to the start trigger.
    /// </summary>
    uint Displacement { get; set; }
    /// <summary>
    /// Number of samples still recorded after the end trigger fires.
    /// </summary>
    uint PostEndSamples { get; set; }

    bool IsContinuing { get; set; }
}

/// <summary>
/// Identifies one stored measurement; ActivationTime and SavingTime are raw device counts.
/// </summary>
[PublicUse()]
public interface IDebugTraceMeasurementHeader
{
    uint Rid { get; }
    string JobName { get; }
    uint Number { get; }
    ulong ActivationTime { get; }

    ulong SavingTime { get; }
};

[PublicUse()]
public interface IDebugTraceMeasurement : IDebugTraceMeasurementHeader
{
    TraceState TraceState { get; }

    /// <summary>
    /// Returns the internal array itself, so changes made by the caller change the measurement.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays",
        Justification = "Property to get or set the data, for serialization. The array is not copied.")]
    byte[] ClientData { get; }

    ITraceResultBuffer LargeBuffer { get; }

    /// <summary>
    /// Binds an address to this measurement so its samples can be read from LargeBuffer.
    /// </summary>
    AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue);
}

/// <summary>
/// All operations run asynchronously and report through their callback; the returned token can
/// cancel them.
/// </summary>
[PublicUse()]
public interface IDebugTraceMeasurementsManager
{
    event DebugTraceMeasurementsChangedHandler MeasurementsChanged;

    IDebugTraceAsyncOperationToken GetMeasurements(DebugTraceGetMeasurementsCallbackHandler callback);

    IDebugTraceAsyncOperationToken Read(IDebugTraceMeasurementHeader header,
        DebugTraceReadMeasurementCallbackHandler callback);

    /// <summary>
    /// Overloads taking an operationID attach the call to an operation that is already running.
    /// </summary>
    IDebugTraceAsyncOperationToken Read(IDebugTraceMeasurementHeader header, int operationID,
        DebugTraceReadMeasurementCallbackHandler callback);

    IDebugTraceAsyncOperationToken Delete(IEnumerable<IDebugTraceMeasurementHeader> header,
        DebugTraceDeleteMeasurementsCallbackHandler callback);

    IDebugTraceAsyncOperationToken Delete(IEnumerable<IDebugTraceMeasurementHeader> header, int operationID,
        DebugTraceDeleteMeasurementsCallbackHandler callback);
}

/// <summary>
/// Values 5 and 6 are set explicitly, so 4 is not used; do not rely on the order.
/// </summary>
[PublicUse()]
public enum TriggerMode
{
    Cyclic,
    Once,
    CyclicAutonom,
    OnceAutonom,
    OnceKeeping = 5,
    OnceAutonomKeeping = 6,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    AfterXOnlineCycle = 7,
    BreakBeforeDelete = 8,
    ConditionOnce = 9,
    Continuous = 10,
    ContinuousAllOff = 11,
    Permanent = 12,
    Polling = 13,
    TriggerCyclic = 14,
    TriggerOnceAppend = 15,
    TriggerOnceReplace = 16,
    TriggerPermanent = 17,
    MODIFY_ONCE = 18,
    SINGLE_SHOT = 19,
    NORMAL = 20,
    MODIFY_WRITECONTEXT = 21,
    Startup = 22,
    Change = 23,
    Slotted = 24,
    Single = 25,
    Undefined = 0,
    Backup = 26,
    Write = 27,
    // The mode of a valid breakpoint's trigger and a new trigger's mode.
    PI = 28,
    DisabledTimeout = 29,
    Enabled = 30,
    OneShot = 31,
    // The start trigger of a trace that is saved to the memory card (076).
    PersistentTrace = 32,
    // As the safety debug job service (054) names a cyclic trigger.
    Cycle = Cyclic,
    // The trigger modes the safety debug services (073) name: once on the trigger as Once; the breakpoint, the step and the permanent conditional trigger values of their own (after the highest).
    OnceOnTrigger = Once,
    Breakpoint = 33,
    Step = 34,
    PermanentConditional = 35,
    // The trigger modes 054's debug write accesses test for the simulation's edge and permanent-mode flags; no job here
    // is given them (values after the highest).
    Edge = 36,
    Both = 37,
    OnGoingTrigger = 38,
    SingleTrigger = 39,
}

/// <summary>
/// Flag set that describes which trigger features a device supports; combine values with OR.
/// </summary>
[Flags]
[PublicUse()]
public enum TrickyTriggerLevel
{
    None = 0x00,
    OBNumber = 0x01,
    CoreNumber = 0x02,
    EventNumber = 0x04,
    Simple = 0x08,
    Edges = 0x10,
    Signatures = 0x20,
    // Members the PLC languages name that this copy lacked (values follow the last one; the debug trigger and online
    // manager test them with HasFlag, so they have free bits of their own).
    ComplexConditions = 0x40,
    SignatureVerification = 0x80,
    TriggerEvent = 0x100,
}

/// <summary>
/// ReadWrite is 3, which is Write | Read.
/// </summary>
[PublicUse()]
public enum TriggerAccess
{
    None = 0x0000,
    Write = 0x0001,
    Read = 0x0002,
    ReadWrite = 0x0003,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ReadOnly = 4,
}

[PublicUse()]
public enum TriggerConditionType
{
    NoCondition,
    RisingEdge,
    FallingEdge,
    RisingSignal,
    FallingSignal,
    TagInRange,
    TagOutOfRange,
    TagEqualsValue,
    TagNotEqualsValue,
    TagMatchesPattern,
    TagNotMatchesPattern,
    ValueChange,
    Never,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ComparatorEquals = 13,
    Falling = 14,
    FallingWaitFor = 15,
    InRange = 16,
    IsNotPatternMatch = 17,
    IsPatternMatch = 18,
    None = 19,
    NotEquals = 20,
    OutOfRange = 21,
    Rising = 22,
    RisingWaitFor = 23,
    ValueChanged = 24,
    // As the trace jobs (076) name the conditions.
    Always = NoCondition,
    Eq = TagEqualsValue,
    NEq = TagNotEqualsValue,
    OutRange = TagOutOfRange,
    Pattern = TagMatchesPattern,
    NPattern = TagNotMatchesPattern,
    // As the debug trigger (011) names the tag-equals-value condition.
    Equals = TagEqualsValue,
}

/// <summary>
/// Trigger settings; only the members that fit the chosen Event are used.
/// </summary>
[PublicUse()]
public interface IDebugTrigger
{
    /// <summary>
    /// Wait time is read and written together with the mode through out and argument, not as a
    /// property.
    /// </summary>
    TriggerMode GetMode(out int waitTime);
    void SetMode(TriggerMode triggerMode, int waitTime);
    TriggerEvent Event { get; set; }
    uint OBContext { get; set; }

    uint OBEventRID { get; set; }

    IDebugCodeAddress CodeAddress { get; set; }
    IDebugDataAddress DataAddress { get; set; }

    int BlockDB { get; set; }

    int InstanceDB { get; set; }
    CallPathQuality PathQuality { get; set; }

    CallPathEntry[] CallPath { get; set; }
    TriggerAccess Access { get; set; }

    /// <summary>
    /// Returns false when the condition type does not fit the tag or the number of comparison
    /// values.
    /// </summary>
    bool SetSimpleComparisonCondition(TriggerConditionType conditionType,
        IIdent identTag,
        List<IIdent> comparisonValues);

    ulong TimeInterval { get; set; }
    DateTime StartTime { get; set; }
}

[PublicUse()]
public enum TraceTimestamps
{
    None,
    Realtime,
    PROFINETCycleBegin,
    PROFINETContinuous,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    COUNTER = 4,
    REAL_TIME = 5,
    RELATIVE = 6,
    RELATIVE_TIME = 7,
    Both = 8,
    Qualified = 9,
    Sampling = 10,
    // As the trace jobs (076) name them: isochronous (PROFINET IRT) and distributed-clock time stamps.
    IRT = PROFINETCycleBegin,
    DC = Realtime,
}

/// <summary>
/// Smart jumps to 16, so the members after it follow on from 17.
/// </summary>
[PublicUse()]
public enum TriggerEvent
{
    Now,
    System,
    Begin,
    End,
    Stop,
    BehindCodeAddress,
    CodeAddressArea,
    DataAddress,
    DataAddressArea,
    LocalDataAddress,
    LocalDataAddressArea,
    AreaTrigger,
    BeforeCodeAddress,
    Smart = 16,
    Halt,
    Time,
    TimeChange,
    StartTime,
    TimeInterval,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    AfterOnlineCycle = 22,
    BeforeOnlineCycle = 23,
    BlockStackDepth = 24,
    ClassicCycleBegin = 25,
    ClassicCycleEnd = 26,
    CpuLwlChanged = 27,
    CycleEnd = 28,
    CycleStart = 29,
    CyclicActivityMainPartAll = 30,
    CyclicExecutionPoll = 31,
    CyclicInterruptAllOB = 32,
    EqualOrGreater = 33,
    Less = 34,
    None = 35,
    OnCpuCyclicCallback = 36,
    OnCpuStateChanged = 37,
    Program = 38,
    ReadAccessData = 39,
    ReadValueOnChangeData = 40,
    SignalFallingEdge = 41,
    SignalRisingEdge = 42,
    SignalValueWhileFalling = 43,
    SignalValueWhileRising = 44,
    WriteAccessData = 45,
    WriteValueOnChangeData = 46,
    Undefined = 0,
    Cyclic20ms = 47,
    Cyclic50ms = 48,
    Cyclic100ms = 49,
    Cyclic200ms = 50,
    StartProgram = 51,
    RestartProgram = 52,
    UpdateProgram = 53,
    PlcRunning = 54,
    PlcStop = 55,
    Cyclic = 56,
    PlcStartup = 57,
    Free = 58,
    Run = 59,
    StopOrHaltmode = 60,
    // As the trace jobs (076) name them: at once, on an OB's event, on entering a task.
    Immediately = Now,
    OB = 61,
    TaskEnter = 62,
    // The cyclic interrupt OB the safety debug job service (054) triggers on.
    OB30 = 63,
};
