/*
 * Defines the kinds of trigger for variable-table jobs. It also declares the interface through
 * which a trigger reports its name, whether it is predefined, its kind and whether it repeats.
 */
namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Undef, NO_TRIGGER, NoTrigger and None all equal 0, so comparisons cannot tell them apart. A
    /// switch can hold only one case for them, and Enum.ToString may print any of those names.
    /// </summary>
    public enum PreDefinedTrigger
    {
        Undef = 0,
        Now = 1,
        Smart = 2,

        BeginCyclic = 3,
        EndCyclic = 4,
        StopCyclic = 5,

        BeginOnce = 6,
        EndOnce = 7,
        StopOnce = 8,

        UserDefined = 9,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NO_TRIGGER = 0,
        FORCE_TRIGGER = 10,
        External = 11,
        /// <summary>
        /// NOW is an alias of Now, so both mean 1 and are treated the same everywhere. No member
        /// has the value 12, so MODIFY_TRIGGER starts at 13.
        /// </summary>
        NOW = Now,
        MODIFY_TRIGGER = 13,
        OB_STARTUP = 14,
        LoopTime = 15,
        WatchModify = 16,
        CyclicWrite = 17,
        CyclicWrite100ms = 18,
        CyclicWrite500ms = 19,
        CyclicWrite1s = 20,
        NoTrigger = 0,
        Cyclic = 21,
        MSCWrite = 22,
        MSCWrite100ms = 23,
        MSCWrite500ms = 24,
        CycleExecute = 25,
        None = 0,
        Manually = 26,
        Permanent = 27,
        BeginScanCyclePermanently = 28,
        BeginScanCycleOnce = 29,
        EndScanCyclePermanently = 30,
        EndScanCycleOnce = 31,
        SwitchToStopPermanent = 32,
        AdaptAfterDownload = 33,
        OnWrite = 34,
        Cyclically = 35,
        DeviceInRun = 36,
        DeviceInStop = 37,
        DeviceStartupStop = 38,
        Continuously = 39,
        _FirstExecLoop = 40,
        Force = 41,
        Modify = 42,
        ModifyOnce = 43,
        OnceTrigger = 44,
        VarTrigSnglShot = 45,
        ForceTrigOnce = 46,
        ForceTrig = 47,
        VarTrigUserPrgSingleShot = 48,
        VarTrigUserPrg = 49,
        VarAccess = 50,
        DefaultCyclic = 51,
    }

    public interface IVarTrigger
    {
        string Name { get; }
        bool PreDefined { get; }
        PreDefinedTrigger Trigger { get; }
        /// <summary>
        /// Reports whether the trigger repeats, separately from the enum kind, so callers need not
        /// map each kind to cyclic or not.
        /// </summary>
        bool Cyclic { get; }
    }
}
