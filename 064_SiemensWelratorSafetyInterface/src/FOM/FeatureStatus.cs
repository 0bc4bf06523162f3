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
        WrongCpuFamily = 0x4
    }
}
