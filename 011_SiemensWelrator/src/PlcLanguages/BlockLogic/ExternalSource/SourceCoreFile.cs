/*
 * Keeps a temporary disk file for an external source core object, watches it for writes, and
 * pushes edits back into the core object. The constructor calls CreateFile, which gets the
 * ICoreFile service and its file info and starts a FileSystemWatcher on the temporary path.
 * Subscribers to Changed run on the synchronizer's thread, and only when the file's newest
 * write-or-creation time has moved forward. ApplyChanges writes the file back with SetFile: it
 * first waits briefly for the file to become readable, then falls back to a throwaway copy, and
 * shows an error box if no write-back succeeds. Delete stops watching and removes the temporary
 * file, while Dispose only releases the watcher.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.CommonServices;
using System.IO;
using System.Threading;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    /// <summary>
    ///     Helper class to monitor changes done in external source file.
    /// </summary>
    internal class SourceCoreFile : IDisposable
    {
        /// <summary>
        /// Together with c_RetriesCount, the readability check runs up to 5 times with a 20 ms
        /// sleep after each failure, so ApplyChanges waits about 100 ms at most before using a
        /// copy.
        /// </summary>
        private const int c_TimeToWaitInMilliseconds = 20;
        private const int c_RetriesCount = 5;
        private readonly ISynchronizeInvoke m_ThreadSynchronizer;

        private ICoreFile m_CoreFile;
        private ICoreFileInfo m_CoreFileInfo;
        private FileSystemWatcher m_FileSystemWatcher;

        /// <summary>
        /// Holds the later of the write and creation times last seen, so several watcher events for
        /// one save raise Changed only once.
        /// </summary>
        private DateTime m_LastFileChanged;
        private IExternalSourceFeedbackService ExternalSourceFeedbackService;

        /// <summary>
        /// Backing delegate for the public Changed event; while it is null, the watcher's Changed
        /// handler is not attached.
        /// </summary>
        private event DelegateApplyExternalDataChanges ChangedPrivate;

        public SourceCoreFile(ICoreObject coreObject, ISynchronizeInvoke threadSynchronizer, IExternalSourceFeedbackService externalSourceFeedbackService)
        {
            if (threadSynchronizer == null)
            {
                throw new ArgumentNullException("threadSynchronizer");
            }
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (externalSourceFeedbackService == null)
            {
                throw new ArgumentNullException("externalSourceFeedbackService");
            }
            m_ThreadSynchronizer = threadSynchronizer;
            // CoreObject must be set before CreateFile, which resolves the file service from it.
            CoreObject = coreObject;
            this.ExternalSourceFeedbackService = externalSourceFeedbackService;
            // After construction the watcher is already live and the baseline timestamp is
            // recorded, but nothing is raised until a handler subscribes to Changed.
            CreateFile();
        }

        /// <summary>
        ///     Get temporary file path.
        /// </summary>
        public string FilePath
        {
            get { return m_CoreFileInfo.TemporaryFileName; }
        }

        /// <summary>
        ///     Get file name.
        /// </summary>
        public string Name
        {
            get { return m_CoreFileInfo.Name; }
        }

        /// <summary>
        ///     Get Id of core file.
        /// </summary>
        public ObjectId ID
        {
            get { return CoreObject.Id; }
        }

        /// <summary>
        ///     Get core object file.
        /// </summary>
        public Automation.ObjectFrame.ICoreObject CoreObject { get; }

        /// <summary>
        ///     Create temporary file
        /// </summary>
        public void CreateFile()
        {
            // low-level file:
            m_CoreFile = ((IServiceProvider)CoreObject).GetService(typeof(ICoreFile)) as ICoreFile;
            // The core object must expose ICoreFile; otherwise construction fails with a
            // BlockLogicException.
            if (m_CoreFile == null)
            {
                throw new BlockLogicException("Expected to get service ICoreFile on external source file instance");
            }

            // high-level file information:
            m_CoreFileInfo = m_CoreFile.GetFile();
            if (m_CoreFileInfo == null)
            {
                throw new BlockLogicException("Expected to get temporary file for external source file instance");
            }

            // register change monitoring:
            string fullPath = FilePath;
            string directory = Path.GetDirectoryName(fullPath);
            string fileName = Path.GetFileName(fullPath);

            // Path.GetDirectoryName returns null for a root path, and the watcher needs a
            // directory.
            if (directory == null)
                throw new BlockLogicException("Failed to get directory of temporary file: " + fullPath);

            // The filter is the exact file name, so only this one temporary file is watched.
            m_FileSystemWatcher = new FileSystemWatcher(directory, fileName)
            {
                EnableRaisingEvents = true,
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime
            };

            // Initialize last changed time for file
            m_LastFileChanged = GetLastFileChangedTime(FilePath);
        }

        /// <summary>
        ///     Event occur when file changes.
        /// </summary>
        public event DelegateApplyExternalDataChanges Changed
        {
            add
            {
                // The watcher handler is attached only for the first subscriber and detached after
                // the last one leaves, so OnChanged is never wired more than once.
                if (ChangedPrivate == null)
                {
                    m_FileSystemWatcher.Changed += OnChanged;
                }
                ChangedPrivate += value;
            }
            remove
            {
                ChangedPrivate -= value;
                if (ChangedPrivate == null)
                {
                    m_FileSystemWatcher.Changed -= OnChanged;
                }
            }
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            // Invoke is synchronous, so the watcher thread blocks until the same method has run
            // again on the synchronizer's thread, where the guard is then false.
            if (m_ThreadSynchronizer.InvokeRequired)
            {
                m_ThreadSynchronizer.Invoke(new Action(() => { OnChanged(sender, e); }), null);
                return;
            }
            //external file renaming wouldn't show in temp file. so it don't notify the file changed CR258614
            if (e.ChangeType.HasFlag(WatcherChangeTypes.Deleted))
            {
                return;
            }
            if (e.ChangeType.HasFlag(WatcherChangeTypes.Changed))
            {
                var lastFileChangedTimeNew = GetLastFileChangedTime(FilePath);
                // If the file is gone, or its timestamp matches the stored one (for example, a
                // second event for the same write), nothing is raised and the baseline stays as it
                // was.
                if (!File.Exists(FilePath) || m_LastFileChanged == lastFileChangedTimeNew)
                {
                    return;
                }
                m_LastFileChanged = lastFileChangedTimeNew;
                ChangedPrivate?.Invoke(this);
            }
        }

        private DateTime GetLastFileChangedTime(string filePath)
        {
            var lastWriteTime = File.GetLastWriteTime(filePath);
            var creationTime = File.GetCreationTime(filePath);
            // With a write time of 10:05 and a creation time of 10:07 (such as a copy replacing
            // the file), this returns 10:07, so replacing the file also counts as a change.
            return lastWriteTime > creationTime ? lastWriteTime : creationTime;
        }

        /// <summary>
        ///     Apply changes.
        /// </summary>
        public void ApplyChanges(IFeedbackService feedbackSvc )
        {
            // Returns at once when the file info reports no change, so no write-back is tried and
            // no error is shown.
            if (!m_CoreFileInfo.IsChanged)
            {
                return;
            }

            bool changesApplied = false;
            try
            {
                // SetFile runs only if a plain read-open succeeds within the retry budget; after
                // the last failed check, changesApplied is still false.
                this.RetryWhenReadOpenFails(this.FilePath, SourceCoreFile.c_RetriesCount, SourceCoreFile.c_TimeToWaitInMilliseconds,
                    () =>

                    {
                        this.m_CoreFile.SetFile(this.m_CoreFileInfo);
                        changesApplied = true;
                    });

                if (changesApplied)
                {
                    // Returning from inside the try still runs finally, but changesApplied is true
                    // there, so no error box appears.
                    return;
                }

                // Fallback for a file that another process holds open: SetFile is fed a fresh
                // copy, which is deleted afterwards.
                this.TryToCopyLockedFileAndDo(copiedFile=>
                    {
                        this.m_CoreFile.SetFile(copiedFile);
                        changesApplied = true;
                    });
            }
            catch (CoreFileException)
            {
                // When the external file is used in IxsaLor

                return;
            }
            catch (IOException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;

            }
            finally
            {
                if (!changesApplied)
                {
                    // Runs for every path that did not apply the changes: exhausted retries with a
                    // failed copy, the three caught exception types, and any other exception
                    // before it propagates.
                    this.ExternalSourceFeedbackService.ShowErrorMessageBox(feedbackSvc,
                        "ExternalSourceID_Savefailed_Title", "ExternalSourceID_Savefailed",
                        this.CoreObject.GetCoreAttributes().Name);
                }
            }
        }

        private void TryToCopyLockedFileAndDo(Action<string> action)
        {
            // The core object's name is captured before the action, so whatever SetFile does to it
            // with the copied path can be reset in finally.
            string fileName = this.CoreObject.GetCoreAttributes().Name;
            // The copy sits beside the original with a GUID suffix and the same extension, e.g.
            // "Main.brivobex" becomes "Main_<guid>.brivobex", so it never collides with an existing file.
            string copiedFilePath =Path.Combine(Path.GetDirectoryName(this.FilePath), Path.GetFileNameWithoutExtension(this.FilePath) + "_" + Guid.NewGuid().ToString() + Path.GetExtension(this.FilePath));

            // File.Copy throws IOException if the source cannot be read or the target already
            // exists; ApplyChanges catches that and reports the failure.
            File.Copy(this.FilePath, copiedFilePath);
            try
            {
                action(copiedFilePath);
            }
            finally
            {
                // The name is restored and the copy deleted even if the action throws, so no stray
                // copy is left beside the original.
                this.CoreObject.GetCoreAttributes().Name = fileName;
                File.Delete(copiedFilePath);
            }
        }

        private void RetryWhenReadOpenFails(string filePath, int retryCount, int timeToWaitInMilliseconds, Action action)
        {
            for (int i = 0; i < retryCount; i++)
            {
                if (this.CanOpenRead(filePath))
                {
                    action();
                    return;
                }

                // The sleep also follows the last failed check, so a fully failed run takes
                // retryCount × timeToWaitInMilliseconds.
                Thread.Sleep(timeToWaitInMilliseconds);
            }
        }

        private bool CanOpenRead(string filePath)
        {
            try
            {
                // The stream is opened and closed at once; only whether the open succeeds matters,
                // and nothing is read.
                using (File.OpenRead(filePath))
                { }
            }
            catch (IOException)
            {
                // The exception there means the file open operation failed
                // hence the need to return false.
                // Note that OpenRead can throw more exception types but in fact
                // IOException is the one to watch out for
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                // This exception should also be captured to return false
                return false;
            }
            return true;
        }

        public void Delete()
        {
            // Detaches the handler directly, whatever subscribers remain, then removes the
            // temporary file through the core file info; unlike Dispose, this deletes data.
            m_FileSystemWatcher.Changed -= OnChanged;
            m_FileSystemWatcher.Dispose();
            m_CoreFileInfo.Delete();
        }

        #region IDisposable Support

        private bool m_DisposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // Guarded by a flag, so repeated Dispose calls leave the watcher alone; the temporary
            // file is not deleted here.
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    m_FileSystemWatcher.Dispose();
                }

                m_DisposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
