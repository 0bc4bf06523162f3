// Stands in for the host framework's card reader service (the DLC Siemens.Automation.DomainServices.CardReaderService): the
// memory card in the card reader of this machine is a folder, which a setting gives (the environment variable
// START_CARD_READER); with none set, no card reader is active. A slot's files are watched in that folder. The folder holds
// no blocks of the online access and no device answers a session on it.
using System;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.CardReaderService")]
    public sealed class CardReaderService : ServiceDlc, ICardReaderService
    {
        /// <summary>The setting that names the folder standing for the memory card in the card reader.</summary>
        public const string FolderSetting = "START_CARD_READER";

        static string Folder => Environment.GetEnvironmentVariable(FolderSetting) is string folder && folder.Length > 0 ? folder : null;

        /// <summary>The model has no card reader object: the folder is reached through its slot alone.</summary>
        public ICoreObject ActiveCardReader => null;

        /// <summary>The slot of the folder, or an exception where no folder is set or it is not there.</summary>
        public ICardReaderSlotInfo GetSlotInfo(ICoreObject onlineTarget)
        {
            string folder = Folder;
            if (folder == null || !Directory.Exists(folder))
            {
                throw new CardReaderNotActiveException(folder == null ? $"no card reader: {FolderSetting} names no folder" : $"no card reader: the folder {folder} is not there");
            }
            return new Slot(folder);
        }

        public ICardReaderFileSystemWatcher GetCardReaderFileSystemWatcher(ICardReaderSlotInfo slotInfo) => new Watcher(slotInfo.DriveLetter);

        public IEpromS7BlocksDrive GetDrive(ICoreObject cardReaderObject) => throw new NotSupportedException("the card reader's folder holds no blocks of the online access");

        public void CloseDrive(IEpromS7BlocksDrive drive)
        {
        }

        /// <summary>A session that reaches no device (the folder is no device).</summary>
        public ClientSession GetSession(ICoreObject cardReaderObject) => new ClientSession();

        public void CloseSession(ClientSession session) => session?.Dispose();

        public ClientSession GetSessionSnapshot(ICoreObject cardReaderObject) => new ClientSession();

        public void CloseSessionSnapshot(ClientSession session) => session?.Dispose();

        /// <summary>No card is formatted or plugged while the start runs.</summary>
        public event EventHandler<CardReaderDriveFormattedEventArgs> CardReaderDriveFormatted
        {
            add { }
            remove { }
        }

        public event EventHandler<CardReaderDrivePluggedEventArgs> CardReaderDrivePlugged
        {
            add { }
            remove { }
        }

        /// <summary>The folder as a card reader slot: read-only where the folder is, a card of the newest controllers' file system.</summary>
        sealed class Slot : ICardReaderSlotInfo
        {
            internal Slot(string folder)
            {
                DriveLetter = folder;
            }

            public string DriveLetter { get; }

            public bool IsReadOnly => (new DirectoryInfo(DriveLetter).Attributes & FileAttributes.ReadOnly) != 0;

            public string SerialNumber => string.Empty;

            public EpromFileSystemType FileSystemType => EpromFileSystemType.S71500;

            public OamMemoryCardType MemoryCardType => OamMemoryCardType.Unknown;
        }

        /// <summary>Watches the folder's files (with those below it) and tells their changes until disposed.</summary>
        sealed class Watcher : ICardReaderFileSystemWatcher, IDisposable
        {
            readonly FileSystemWatcher m_Watcher;

            internal Watcher(string folder)
            {
                m_Watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true };
                m_Watcher.Changed += (sender, e) => Changed?.Invoke(this, new CardReaderFileSystemWatcherEventArgs());
                m_Watcher.Created += (sender, e) => Created?.Invoke(this, new CardReaderFileSystemWatcherEventArgs());
                m_Watcher.Deleted += (sender, e) => Deleted?.Invoke(this, new CardReaderFileSystemWatcherEventArgs());
                m_Watcher.Renamed += (sender, e) => Renamed?.Invoke(this, new CardReaderFileSystemWatcherEventArgs());
                m_Watcher.EnableRaisingEvents = true;
            }

            public bool IsDisposed { get; private set; }

            public event EventHandler<CardReaderFileSystemWatcherEventArgs> Changed;

            public event EventHandler<CardReaderFileSystemWatcherEventArgs> Created;

            public event EventHandler<CardReaderFileSystemWatcherEventArgs> Deleted;

            public event EventHandler<CardReaderFileSystemWatcherEventArgs> Renamed;

            public event EventHandler<CardReaderFileSystemWatcherEventArgs> Disposed;

            public void Dispose()
            {
                if (!IsDisposed)
                {
                    IsDisposed = true;
                    m_Watcher.Dispose();
                    Disposed?.Invoke(this, new CardReaderFileSystemWatcherEventArgs());
                }
            }
        }
    }
}
