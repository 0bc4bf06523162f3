namespace Siemens.Welrator.Lang.VatService.Helpers
{
    /// <summary>
    /// The async singleshot timer, as its users call it.
    /// </summary>
    public interface IAsyncSingleshotTimer
    {
        void Start(long period, object externalCookie);
        void Stop();
        event Siemens.Welrator.Lang.VatService.Helpers.Timer.AsyncTimerTick Tick;
    }
}
