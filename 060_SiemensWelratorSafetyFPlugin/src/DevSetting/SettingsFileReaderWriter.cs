/*
 * Serializes deletes, writes and reads of one file under the current user's application data
 * folder through a named mutex, so instances in separate processes take turns. Each public
 * operation checks for disposal, waits for the mutex, does its file work and releases the mutex in
 * a finally block. Reads copy the whole file into a MemoryStream that the caller then owns. After
 * Dispose, every operation throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Threading;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.FPlugin.DevSetting
{
    /// <summary>
    /// Provides synchronized access to a file located in the application data path of the current user.
    /// </summary>
    internal class SettingsFileReaderWriter : IDisposable
    {
        /// <summary>
        /// Every instance opens this same name, so all instances share one lock whichever file they
        /// target.
        /// </summary>
        private const string MUTEX_NAME = "Siemens.Simatic.Safety.DevSettings.Mutex";

        private readonly FileInfo m_FilePath;

        private Mutex m_Mutex;
        private bool m_Disposed; // set when attempting to do any further work after local Dispose() was called on this instance.

        public SettingsFileReaderWriter(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            // The path is resolved once here; if fileName is rooted, Path.Combine returns it
            // unchanged and the application data folder is not used.
            m_FilePath = new FileInfo(Path.Combine(PlatformEnvironment.CurrentUserApplicationDataPath, fileName));
            // Not initially owned: the constructor does not take the lock, and each operation
            // acquires it itself.
            m_Mutex = new Mutex(false, MUTEX_NAME);
        }

        public void Dispose()
        {
            // The flag is set first so that later calls fail in CheckDisposed instead of reaching
            // the null mutex.
            m_Disposed = true;
            if (m_Mutex != null)
            {
                m_Mutex.Dispose();
                m_Mutex = null;
            }
        }

        public void DeleteFile()
        {
            CheckDisposed();
            try
            {
                GetMutex();
                if (File.Exists(m_FilePath.FullName))
                {
                    m_FilePath.Delete();
                }
            }
            finally
            {
                m_Mutex.ReleaseMutex();
            }
        }

        public void WriteFile(Stream data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            CheckDisposed();
            try
            {
                GetMutex();
                using (Stream settingsFileStream = m_FilePath.OpenWrite())
                {
                    // Rewinding writes the whole of data wherever the caller left its position;
                    // this requires a seekable stream.
                    data.Position = 0;
                    data.CopyTo(settingsFileStream, 32768);
                    // OpenWrite does not truncate an existing file. If the old file held 100 bytes
                    // and the new data 60, the last 40 old bytes would remain without this
                    // SetLength.
                    settingsFileStream.SetLength(settingsFileStream.Position);
                }
            }
            finally
            {
                m_Mutex.ReleaseMutex();
            }
        }

        public bool TryReadFile(out Stream stream)
        {
            CheckDisposed();
            try
            {
                GetMutex();
                if (File.Exists(m_FilePath.FullName))
                {
                    using (Stream settingsFileStream = m_FilePath.OpenRead())
                    {
                        stream = new MemoryStream();
                        try
                        {
                            settingsFileStream.CopyTo(stream, 32768);

                            //Position must be set after Copy; otherwise stream is empty
                            stream.Position = 0;
                        }
                        catch
                        {
                            // On a failed copy, the partial MemoryStream is disposed and the out
                            // value set to null before the exception propagates.
                            stream.Dispose();
                            stream = null;
                            throw;
                        }
                    }
                    // The caller owns the returned stream and must dispose it.
                    return true;
                }
                stream = null;
                return false;
            }
            finally
            {
                m_Mutex.ReleaseMutex();
            }
        }

        private void GetMutex()
        {
            try
            {
                // An AbandonedMutexException still gives this thread ownership of the mutex, so it
                // is ignored and the operation proceeds holding the lock.
                m_Mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }
        }

        private void CheckDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(string.Format("FileHandler for {0} has already been disposed.", m_FilePath));
            }
        }
    }
}
