namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>Switches one IO device to a manual update time.</summary>
    public interface ISetManualUpdateTimeModeCommandItem : IBaseCommandItem
    {
    }
}
