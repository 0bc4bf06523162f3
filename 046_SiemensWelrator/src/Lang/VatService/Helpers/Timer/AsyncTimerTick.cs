namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
    /// <summary>
    /// Raised on a thread-pool thread when a single-shot timer expires, with the timer and the
    /// cookie given at its start (AsyncSingleshotTimer.Tick).
    /// </summary>
    public delegate void AsyncTimerTick(IAsyncSingleshotTimer singleshotTimer, object cookie);
}
