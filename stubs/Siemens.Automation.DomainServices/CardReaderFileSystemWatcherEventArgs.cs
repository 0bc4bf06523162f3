// Stands in for the host framework's Siemens.Automation.DomainServices class CardReaderFileSystemWatcherEventArgs: a
// change of the files on a memory card (or the end of the watcher) that a card reader file system watcher reports.
using System;

namespace Siemens.Automation.DomainServices
{
    public class CardReaderFileSystemWatcherEventArgs : EventArgs
    {
    }
}
