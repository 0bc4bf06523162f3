namespace Siemens.Welrator.HwConfiguration.CommonInterface.Isochron
{
    /// <summary>An IO system of a CPU as the isochronous mode shows it: its numbers, whether it is isochronous and how it is aligned.</summary>
    public interface IIoSystem
    {
        string Name { get; }

        int PositionNumber { get; }

        int IoSystemNumber { get; }

        bool IsIsochronous { get; }

        bool IsLeading { get; }

        bool HasLeading { get; }

        int LeadingIoSystemNumber { get; }

        AlignmentStates AlignmentStates { get; }
    }
}
