namespace Siemens.Welrator.HwConfiguration.Isochron
{
    /// <summary>The times of a decentral device that the copy times of the isochronous mode are calculated from.</summary>
    public interface ICopyTimeDeviceProperties
    {
        uint BaseTimeInputs { get; }

        uint CopyTimeInputByte { get; }

        uint CopyTimeInputSubmodule { get; }

        uint CopyTimeOutputBase { get; }

        uint CopyTimeOutputByte { get; }

        uint CopyTimeOutputSubmodule { get; }

        uint PnIsoInterruptLatency { get; }

        uint ProvisionTime { get; }
    }
}
