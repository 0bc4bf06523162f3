namespace Siemens.Welrator.HwConfiguration.CommonInterface.Isochron
{
    using System;

    /// <summary>How the isochronous cycle of an IO system is aligned with the other IO systems of the CPU (bit flags).</summary>
    [Flags]
    public enum AlignmentStates
    {
        None = 0,
        IsAligned = 1,
        AsLeader = 2,
        AsFollower = 4,
        DeviceController = 8,
        DeviceDevice = 16,
        OuterLeading = 32,
        OuterFollowing = 64,
        Mislaignment = 128,
        LeaderMislaignment = 256,
        AlignmentDisabled = 512
    }
}
