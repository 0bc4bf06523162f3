namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.Collections.Generic;

    /// <summary>Adapts the watchdog factors on one subnet; after execution it lists the devices whose factor changed.</summary>
    public interface IAutomaticWatchdogAdaptionCommandItem : IBaseCommandItem
    {
        IEnumerable<IAutomaticAdaptedWatchdogDto> DevicesWithChangedWatchdogFactor { get; }
    }
}
