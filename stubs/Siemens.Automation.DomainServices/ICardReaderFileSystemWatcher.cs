// Stands in for the host framework's Siemens.Automation.DomainServices interface ICardReaderFileSystemWatcher: watches
// the files of the memory card in one card reader slot.
using System;

namespace Siemens.Automation.DomainServices
{
    public interface ICardReaderFileSystemWatcher
    {
        bool IsDisposed { get; }
        event EventHandler<CardReaderFileSystemWatcherEventArgs> Changed;
        event EventHandler<CardReaderFileSystemWatcherEventArgs> Created;
        event EventHandler<CardReaderFileSystemWatcherEventArgs> Deleted;
        event EventHandler<CardReaderFileSystemWatcherEventArgs> Renamed;
        event EventHandler<CardReaderFileSystemWatcherEventArgs> Disposed;
    }
}
