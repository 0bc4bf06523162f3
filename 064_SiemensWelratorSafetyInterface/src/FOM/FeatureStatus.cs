using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Flags: zero means supported, and each reason that blocks a feature sets its own bit, so
    /// several reasons can be set together.
    /// </summary>
    [Flags]
    public enum FeatureStatus
    {
        FeatureIsSupported = 0x0,
        WrongFirmware = 0x1,
        WrongSafetySystemVersion = 0x2 ,
        WrongCpuFamily = 0x4,
        // Members the safety parts name that this copy lacked: a spelling of a member above takes its value, the others follow the last one.
        Active = 8,
        Available = 16,
        Compatible = 32,
        Disabled = 64,
        Enabled = 128,
        None = 256,
        NotSupportedByCpu = 512,
        NotSupportedByCpuFamily = WrongCpuFamily,
        NotSupportedByFirmwareVersion = WrongFirmware,
        NotSupportedBySafetySystemVersion = WrongSafetySystemVersion,
        PlcFirmwareVersionUnsupported = WrongFirmware,
        PlcTypeUnsupported = WrongCpuFamily,
        SafetySystemVersionUnsupported = WrongSafetySystemVersion,
        Supported = FeatureIsSupported,
        Valid = 131072,
    }
}
