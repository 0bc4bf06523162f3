namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    /// <summary>
    /// ModuleUnavailable comes first, so it is the default value of an uninitialised field. No
    /// parser shown ever returns it.
    /// </summary>
    public enum ModuleStatus
    {
        ModuleUnavailable,
        ConsistentFAddress,
        InconsistentFAddress,
        ModuleIsFlashing,
        ModuleUnready,
        OnlineOfflineDifferenceOfPluggedModules,
        // The F-address assignment states the hardware configuration's safety parts (062's modules, 063's assignment
        // dialog) keep in this enum (062 sets a module's state from the FAL module information); values follow the last.
        Unknown,
        Unassigned,
        Assigned,
        AssignedAtRuntime,
        AssignedToDifferentTarget,
        AssignmentOk,
        AssignmentPresent,
        NewAssignment,
        Unconfirmed,
        Unreachable,
        Aborted,
        F_AddressAssignmentAborted,
        F_AddressAssignmentSucceeded,
        IdentificationOkOutputQualityOk,
        ModuleMissing,
        ModulTooMuch,
        WrongModule
    }
}
