using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Kind of an OB (= Organization Block).
    /// </summary>
    [PublicUse]
    public enum OBKind
    {
        /// <summary>
        ///     Undefined
        /// </summary>
        Undef = 0,
        
        /// <summary>
        /// Program cycle.
        /// </summary>
        ProgramCycle = 1,
        
        /// <summary>
        /// Time of day.
        /// </summary>
        TimeOfDay = 10,

        /// <summary>
        /// Time delay interrupt.
        /// </summary>
        TimeDelayInterrupt = 20,
        
        /// <summary>
        /// Cyclic interrupt.
        /// </summary>
        CyclicInterrupt = 30,

        /// <summary>
        /// HW process interrupt.
        /// </summary>
        HWProcessInterrupt = 40,

        /// <summary>
        /// Status.
        /// </summary>
        Status = 55,

        /// <summary>
        /// Update.
        /// </summary>
        Update = 56,

        /// <summary>
        /// Profile.
        /// </summary>
        Profile = 57,

        /// <summary>
        /// Synchronous cycle.
        /// </summary>
        SynchronousCycle = 61,

        /// <summary>
        /// Pre Servo cycle.
        /// </summary>
        PreServo = 67,

        /// <summary>
        /// IO redundancy error.
        /// </summary>
        IORedundancyError = 70,

        /// <summary>
        /// CPU redundancy error.
        /// </summary>
        CPURedundancyError = 73,

        /// <summary>
        /// Time error interrupt.
        /// </summary>
        TimeErrorInterrupt = 80,
        
        /// <summary>
        /// Diagnostic error interrupt.
        /// </summary>
        DiagnosticErrorInterrupt = 82,

        /// <summary>
        /// Pull plug.
        /// </summary>
        PullPlug = 83,

        /// <summary>
        /// Peripheral access error.
        /// </summary>
        PeripheralAccessError = 85,

        /// <summary>
        /// Rack station failure.
        /// </summary>
        RackStationFailure = 86,

        /// <summary>
        /// Motion Control Servo (Synchronous) Event.
        /// </summary>
        MC_Servo = 91,

        /// <summary>
        /// Motion Control InterPolation Event.
        /// </summary>
        MC_Ipo = 92,

        /// <summary>
        /// Post Servo cycle.
        /// </summary>
        PostServo = 95,

        /// <summary>
        /// Motion Control TCF.
        /// </summary>
        MC_LookAhead = 97,

        /// <summary>
        /// Motion Control Transformation.
        /// </summary>
        Transformation = 98,

        /// <summary>
        /// Startup.
        /// </summary>
        Startup = 100,

        /// <summary>
        /// Programming error.
        /// </summary>
        ProgrammingError = 121,

        /// <summary>
        /// IO access error.
        /// </summary>
        IOAccessError = 122,
        // Names the PLC languages use for members above (the status to profile interrupts, OB 55 to 57).
        OB55StatusInterrupt = Status,
        OB57UpdateInterrupt = Profile,
        PlusOBSyncCycle = SynchronousCycle,
        SyncCycleOb = SynchronousCycle,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        MC_AxCycleTimeOB = 127,
        MC_IpoCycleTimeOB = 128,
        MC_ServoCycleTimeOB = 129,
    }
}
