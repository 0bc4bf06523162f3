namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// Connects the F-engine to the CPU information of the hardware configuration.
    /// </summary>
    public interface IFEngineConnectionManager
    {
        bool RegisterF(IFCpuInfo fCpuInfo);

        bool UnregisterF();
    }
}
