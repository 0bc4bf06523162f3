using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Numbers are given to the controller protocol, so keep every explicit value as it stands.
/// </summary>
[PublicUse()]
public enum JobType
{
    Undef,
    ///<summary>
    ///Watchpoints
    ///</summary>
    Watcharea,
    Monitor,
    ///<summary>
    ///InterruptStack
    ///</summary>
    InterruptStack,
    ///<summary>
    ///BlockStack
    ///</summary>
    BlockStack,
    ///<summary>
    ///Local Data Stack (content of the L-Stack)
    ///</summary>
    LocaldataStack,
    ///<summary>
    ///Times of the actual PLC
    ///</summary>
    Time,
    ///<summary>
    ///Job enables the outputs
    ///</summary>
    EnableOutputs,
    ///<summary>
    ///A Modify Jon contains all the modify requests
    ///</summary>
    Modify,
    ///<summary>
    ///(Single) Force Job
    ///</summary>
    Force,
    ///<summary>
    ///Breakpoint Jon contains all the Breakpoints
    ///</summary>
    Breakpoint,
    ///<summary>
    ///Runs the Plc
    ///</summary>
    Run,
    ///<summary>
    ///Stop the PLC
    ///</summary>
    Stop = 13,
    ///<summary>
    ///Start the PLC
    ///</summary>
    Start,
    ///<summary>
    ///Delete a job
    ///</summary>
    Delete,
    ///<summary>
    ///Returns a list of Jobs currently installed in the PLC
    ///</summary>
    List,
    ///<summary>
    ///Watchpoint jon 
    ///</summary>
    Read,
    /// <summary>
    /// Replace is 19 and Watchpoint is 20; TODiagnostics then jumps to 26.
    /// </summary>
    Replace,
    ///<summary>
    /// Contains all watchpoints.
    ///</summary>
    Watchpoint,
    ///<summary>
    /// Job for TO diagnostic trace reading
    /// </summary>
    TODiagnostics = 26,
    ///<summary>
    ///These jobs are internally used
    ///</summary>
    Condition = 128,
    Led,
    Key,
    Mark,
    Sponge,
    /// <summary>
    /// Limit follows at 225, and WatchRecursive is fixed at 226.
    /// </summary>
    SmallForce = 224,
    Limit,
    ///<summary>
    ///This job contains positions in the program
    ///</summary>
    CodeAddress = 240,
    Watch,
    Trend,
    MonitorBuB,
    ModifyBuB,
    Step,
    RunTo,
    UnSyncModify = 248,
    Trace,
    /// <summary>
    /// LongTermTrace is 251 and ListTraceMeasurements is 250, so the order here does not follow the
    /// values.
    /// </summary>
    LongTermTrace = 251,
    ListTraceMeasurements = 250,
    WatchRecursive = 226,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    BREAK_JOB = 252,
    BreakPoint = 253,
    ConditionCompare = 254,
    CreateBreakpoint = 255,
    DOL_UPDATE_BREAKPOINTS = 256,
    DebugMarkJob = 257,
    MarkHandlingContinously = 258,
    ModifyPeripheral = 259,
    NoForce = 260,
    NotifyInput = 261,
    NotifyOutput = 262,
    OutputDisable = 263,
    OutputEnable = 264,
    PeekData = 265,
    PokeData = 266,
    READ_B_STACK = 267,
    ReadAlarmList = 268,
    ReadBlockStack = 269,
    ReadCycleTime = 270,
    ReadDiagStack = 271,
    ReadDiagState = 272,
    ReadEvalStack = 273,
    ReadInputList = 274,
    ReadOutEventList = 275,
    ReadOutputList = 276,
    SingleForce = 277,
    SingleModify = 278,
    StartCoverage = 279,
    StartDiagnostics = 280,
    StartOutput = 281,
    StartTrace = 282,
    Status = 283,
    SwitchEnableOutputs = 284,
    Undefined = 285,
    Unknown = 286,
    WatchPoint = 287,
    EnablePeFmJob = 288,
    VisTypeForced = 289,
    PERIPHERYOUTPUTS = 290,
    CONDITION_CHANGED = 291,
    DEBUG_MARKING = 292,
    JOBLIST = 293,
    MONITORINGJOB = 294,
    MODIFYJOB = 295,
    FORCEJOB = 296,
    INSTALLED_FORCE_JOB = 297,
    MonitorPermanent = 298,
    ModifyPermanent = 299,
    ForcePermanent = 300,
    None = 0,
    JobTypeAny = 301,
    DbJobRuntimeState = 302,
    DIAG = 303,
    ModifyJob = 304,
    PeriOutputsControl = 305,
    WatchTable = 306,
    ControlTable = 307,
    ForceTable = 308,
    ExternalOutput = 309,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ReadValues = 310,
    WriteValues = 311,
    ForceModify = 312,
    ForceDeviceLevel = 313,
    ForceDeviceLevelAlt = 314,
    ForceDeviceLevelCombined = 315,
    MultisceneForce = 316,
    OnlineForce = 317,
    OptimizedStatus = 318,
    BREAK_POINT_MODE = 319,
    TREND = 320,
    WatchArea = 321,
    // As the trace jobs (076) name their job types.
    TraceJob = Trace,
    IDebugTraceJob = Trace,
    Debug_TraceJob = Trace,
    Debug_CondJob = Condition,
    ListJob = List,
    GetJobList = List,
    MarkJob = Mark,
    ToJob = TODiagnostics,
    TraceMeasurementJob = ListTraceMeasurements,
    OnlineCompletionJob = LongTermTrace,
    // As the safety debug job service (054) names its monitoring job.
    Monitoring = Monitor,
    // The job types the safety debug services (073) name: forcing and reading as the members above, uninstalling a value of its own (after the highest).
    FORCE = Force,
    READ = Read,
    Uninstall = 322,
};
