/*
 * Holds the loading state shared by every factory that uses the singleton: the lock object, the
 * loaded library, the load exception and whether loading has started.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <inheritdoc/>
    public sealed class SystemLibraryState : ISystemLibraryState
    {
        private static readonly ISystemLibraryState s_Instance = new SystemLibraryState();

        /// <summary>
        /// Gets the singleton instance of the system library state.
        /// </summary>
        public static ISystemLibraryState Instance
        {
            get
            {
                return s_Instance;
            }
        }

        /// <summary>
        /// The lock object is created once and never replaced, so every caller locks the same
        /// object.
        /// </summary>
        private readonly object m_SyncLock = new object();

        /// <inheritdoc/>
        public object SyncLock
        {
            get
            {
                return m_SyncLock;
            }
        }

        /// <summary>
        /// The volatile fields let a thread polling in Create see values written by the loading
        /// thread without taking SyncLock.
        /// </summary>
        private volatile ISystemLibrary m_SystemLibrary;

        /// <inheritdoc/>
        public ISystemLibrary SystemLibrary
        {
            get
            {
                return m_SystemLibrary;
            }
            set
            {
                m_SystemLibrary = value;
            }
        }

        private volatile System.Exception m_Exception;

        /// <inheritdoc/>
        public System.Exception Exception
        {
            get
            {
                return m_Exception;
            }
            set
            {
                m_Exception = value;
            }
        }

        private volatile bool m_LoadingStarted;

        /// <inheritdoc/>
        public bool LoadingStarted
        {
            get
            {
                return m_LoadingStarted;
            }
            set
            {
                m_LoadingStarted = value;
            }
        }

    }
}
