namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// What the hardware configuration tells of an online CPU (UnspecificOnlineCpu reads it and passes its mode changes on).
    /// </summary>
    public interface IFOnlineCpuInfo : System.IDisposable
    {
        Siemens.Automation.DomainModel.OnlineOperatingMode OperatingMode { get; }

        bool IsActiveFPlc { get; }

        string OnlinePlcName { get; }

        bool IsFailsafeSupported { get; }

        event OperationModeChangedDelegate OperationModeChanged;
    }
}
