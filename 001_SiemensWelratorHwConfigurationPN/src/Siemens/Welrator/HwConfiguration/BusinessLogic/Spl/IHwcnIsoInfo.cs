namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Spl
{
    /// <summary>
    /// The isochronous settings of an organization block as the hardware configuration sees them:
    /// the application cycle and delay the block selected, and the bus and delay the hardware
    /// configuration configured for it.
    /// </summary>
    public interface IHwcnIsoInfo
    {
        /// <summary>The application cycle in microseconds.</summary>
        ulong ApplicationCycleTime { get; set; }

        /// <summary>The IO system the block selected; uint.MaxValue for none.</summary>
        uint ApplicationSelectedBusNumber { get; set; }

        ulong ApplicationSelectedDelayTime { get; set; }

        uint HWCNConfiguredBusNumber { get; set; }

        uint HWCNConfiguredDelayTime { get; set; }

        /// <summary>Adapts the block after its bus cycle changed; true when it could.</summary>
        bool BusCycleChanged();
    }
}
