namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
    /// <summary>
    /// Handles the Tick of a synchronized single-shot timer; the timer that ran out is passed in.
    /// </summary>
    public delegate void SynchronizedTimerTick(ISynchronizedSingleshotTimer synchronizedSingleshotTimer);
}
