namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public interface IIsoCentralCpu
    {
        /// <summary>The send clock factors the CPU's own isochronous mode can run with (source of the send clock 0).</summary>
        System.Collections.Generic.IList<long> SupportedSendClockFactors { get; }

        /// <summary>
        /// The values the source of the send clock ("PnIsoSynchronizationMode") can take: 0, the CPU itself, then the
        /// position numbers of the CPU's interfaces that carry an IO system.
        /// </summary>
        System.Collections.Generic.IList<int> SyncModePositionNumbers { get; }
    }
}
