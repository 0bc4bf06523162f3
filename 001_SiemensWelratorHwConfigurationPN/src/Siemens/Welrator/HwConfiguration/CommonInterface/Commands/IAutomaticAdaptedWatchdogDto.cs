namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>An IO device whose watchdog factor was adapted automatically, and the factor it got.</summary>
    public interface IAutomaticAdaptedWatchdogDto
    {
        string NameOfDevice { get; }

        int StationNumber { get; }

        long AdaptedWatchdogFactor { get; }
    }
}
