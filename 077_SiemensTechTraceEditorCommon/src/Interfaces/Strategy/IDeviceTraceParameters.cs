namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The limits of a trace device and how many trace jobs it holds now.</summary>
    public interface IDeviceTraceParameters
    {
        uint MaximumNumberOfJobs { get; }
        uint NumberOfInstalledJobs { get; }
        int MaximumNumberOfSignals { get; }
        uint MaximumBufferSize { get; }
    }
}
