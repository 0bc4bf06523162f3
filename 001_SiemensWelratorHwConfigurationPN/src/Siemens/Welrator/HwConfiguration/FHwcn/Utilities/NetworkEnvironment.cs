namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>The kind of network a device item is connected to.</summary>
    public enum NetworkEnvironment
    {
        /// <summary>PROFINET.</summary>
        pn
    }
}
