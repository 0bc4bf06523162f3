// Stands in for the host framework's Siemens.Automation.DomainServices enum NeededProtectionLevel, as the PLC languages
// name it: the access to a device a connection needs.
namespace Siemens.Automation.DomainServices
{
    public enum NeededProtectionLevel
    {
        /// <summary>Reading from the device.</summary>
        Read,

        /// <summary>Writing to the device.</summary>
        Write,

        ChangeProtectionLevel,
        ComAccess,
        CompleteAccess,
        Config,
        Configure,
        DbRead_Read,
        DbRead_Write,
        Debugging,
        FailSafe,
        Full,
        FullAccess,
        FullUsageAccessLevel,
        HmiAccessLevel,
        LevelA,
        Level_1,
        MaxPlusBaseProtlevel,
        Maximum,
        MinPlusProtlevel,
        ModifyNotProtected,
        MonitorValues,
        NPLConfigRealTime,
        OMS,
        PERMISSION_TO_CHANGE,
        PERMISSION_TO_WRITE,
        Partner,
        ProgramAccessLevel,
        ProgramUploadLevel,
        ReadAccess,
        ReadOnly,
        ReadPlc,
        ReadValues,
        ReadWritePlc,
        SplLegitimatePlcRead,
        StackLevel2,
        Standard,
        SystemAccessLevel,
        WRITE,
        WriteAccess,
    }
}
