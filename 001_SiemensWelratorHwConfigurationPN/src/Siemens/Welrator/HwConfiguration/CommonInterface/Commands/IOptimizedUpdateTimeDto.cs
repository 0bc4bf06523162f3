namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>An IO device whose update time was optimized, and the update time it got.</summary>
    public interface IOptimizedUpdateTimeDto
    {
        string NameOfDevice { get; }

        int StationNumber { get; }

        float OptimizedUpdateTime { get; }
    }
}
