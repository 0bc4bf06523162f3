using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    /// <summary>
    /// Helper class simplifying the storage implementations.
    /// </summary>
    internal abstract class StorageBase : IStorage
    {
        #region IStorage
        /// <inheritdoc cref="IStorage.GetResolvedObject"/>
        public object GetResolvedObject()
        {
            CheckForDisposed();

            return GetResolvedObjectInternal();
        }

        /// <inheritdoc cref="IStorage.CloneStorage"/>
        public IStorage CloneStorage(IServiceContainer serviceContainer, IStorageFactory storageFactory)
        {
            CheckForDisposed();

            return CloneStorageInternal(serviceContainer, storageFactory);
        }
        #endregion IStorage

        #region IDisposable
        /// <inheritdoc cref="IDisposable.Dispose"/>
        public void Dispose()
        {
            // Dispose is idempotent; OnDispose runs at most once.
            if (!m_Disposed)
            {
                OnDispose();

                // Set after OnDispose, so an exception there leaves the storage undisposed and a
                // later Dispose retries.
                m_Disposed = true;
            }
        }
        #endregion IDisposable

        /// <summary>
        /// Checks the object is already disposed. This might avoid NullRefExceptions
        /// in a lot more cases.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if object is already disposed.</exception>
        protected void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        protected abstract IStorage CloneStorageInternal(IServiceContainer serviceContainer, IStorageFactory storageFactory);

        /// <see cref="IStorage.GetResolvedObject"/>
        protected abstract object GetResolvedObjectInternal();

        /// <summary>
        /// The OnDispose method called inside of Dispose.
        /// </summary>
        protected abstract void OnDispose();

        private bool m_Disposed;
    }
}
