namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
    /// <summary>
    /// The synchronized singleshot timer, as its users call it.
    /// </summary>
    public interface ISynchronizedSingleshotTimer
    {
        void Stop();
        void Start(long period);
        bool Enabled { get; }
        event SynchronizedTimerTick Tick;
    }
}
