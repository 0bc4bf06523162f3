namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
    /// <summary>
    /// Creates the singleshot timers of the watch tables: asynchronous ones, and synchronized ones that call back
    /// in the factory's callback scope.
    /// </summary>
    public interface ITimerFactory
    {
        IAsyncSingleshotTimer CreateAsyncSingleshotTimer();

        ISynchronizedSingleshotTimer CreateSynchronizedSingleshotTimer();
    }
}
