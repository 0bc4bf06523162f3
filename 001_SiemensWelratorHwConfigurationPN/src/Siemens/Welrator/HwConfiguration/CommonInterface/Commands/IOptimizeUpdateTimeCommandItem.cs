namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.Collections.Generic;

    /// <summary>Optimizes the update times on one subnet; after execution it lists the devices whose update time changed.</summary>
    public interface IOptimizeUpdateTimeCommandItem : IBaseCommandItem
    {
        IEnumerable<IOptimizedUpdateTimeDto> DevicesWithChangedUpdateTime { get; }
    }
}
