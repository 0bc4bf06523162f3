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
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Active = 8,
        Available = 16,
        Compatible = 32,
        Disabled = 64,
        Enabled = 128,
        None = 256,
        NotSupportedByCpu = 512,
        NotSupportedByCpuFamily = 1024,
        NotSupportedByFirmwareVersion = 2048,
        NotSupportedBySafetySystemVersion = 4096,
        PlcFirmwareVersionUnsupported = 8192,
        PlcTypeUnsupported = 16384,
        SafetySystemVersionUnsupported = 32768,
        Supported = 65536,
        Valid = 131072,
    }
}
