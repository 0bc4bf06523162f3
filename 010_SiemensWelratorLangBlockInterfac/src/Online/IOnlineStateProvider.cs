/*
 * Adds to IDataBlockOnline whether a snapshot is possible, an event raised when that changes, and
 * the current offline/online status.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Online;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal interface IOnlineStateProvider : IDataBlockOnline
    {
        event EventHandler IsSnapshotPossibleChanged;
        bool IsSnapshotPossible { get; }
        IOfflineOnlineStatus GetOfflineOnlineStatus();
    }
}
