using System.Threading;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Watches the thread that loads the system library for the callers that wait for it: the thread that
    /// started the last load is alive until it ends, and the waiters poll it tick by tick.
    /// </summary>
    internal sealed class ThreadFreezeChecker : IThreadFreezeChecker
    {
        private static readonly IThreadFreezeChecker s_Instance = new ThreadFreezeChecker();

        /// <summary>One checker for the process, as there is one load of the system library.</summary>
        public static IThreadFreezeChecker Instance
        {
            get
            {
                return s_Instance;
            }
        }

        private volatile Thread m_LoadingThread;

        /// <inheritdoc/>
        public bool IsAlive()
        {
            Thread loadingThread = m_LoadingThread;
            return loadingThread == null || loadingThread.IsAlive;
        }

        /// <inheritdoc/>
        public void Sleep()
        {
            Thread.Sleep(1);
        }

        /// <inheritdoc/>
        public void ResetIncrementTicks()
        {
            m_LoadingThread = Thread.CurrentThread;
        }
    }
}
