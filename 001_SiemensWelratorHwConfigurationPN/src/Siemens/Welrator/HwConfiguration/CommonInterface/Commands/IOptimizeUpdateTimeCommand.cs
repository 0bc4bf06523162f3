namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Optimizes the update times of the IO devices of a subnet.</summary>
    public interface IOptimizeUpdateTimeCommand : IBaseCommand
    {
        IOptimizeUpdateTimeCommandItem AddCommandItem(ICoreObject subnet);
    }
}
