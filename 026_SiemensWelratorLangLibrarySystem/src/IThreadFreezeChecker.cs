namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Checks whether the thread that creates the system library is frozen (blocked too long).
    /// </summary>
    public interface IThreadFreezeChecker
    {
        /// <summary>Whether the thread that loads the system library still runs.</summary>
        bool IsAlive();

        /// <summary>Waits one tick before the next check.</summary>
        void Sleep();

        /// <summary>Starts the watch anew, over the calling thread, which is about to load.</summary>
        void ResetIncrementTicks();
    }
}
