/*
 * Event data that carries a single flag: true for the online state, false for offline.
 */
using System;

namespace Siemens.TechTrace.Editor.Common.EventArg
{
    internal class OfflineOnlineStateChangedEventArgs : EventArgs
    {
        public bool IsOnlineState { get; }

        public OfflineOnlineStateChangedEventArgs(bool isOnlineState)
        {
            IsOnlineState = isOnlineState;
        }
    }
}
