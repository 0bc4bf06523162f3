namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>A PROFINET IO connection to a device.</summary>
    public interface IPnioConnection
    {
        /// <summary>The datasets (data records) of the device's modules.</summary>
        IPnioDataset Dataset { get; }
    }
}
