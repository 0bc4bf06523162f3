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
        OnlineOfflineDifferenceOfPluggedModules
    }
}
