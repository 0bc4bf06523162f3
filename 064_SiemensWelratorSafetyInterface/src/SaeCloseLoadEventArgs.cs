/*
 * Event data holding one offline target core object, set by the constructor, read-only afterwards,
 * and not checked for null.
 */
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class SaeCloseLoadEventArgs : EventArgs
    {
        public SaeCloseLoadEventArgs(ICoreObject offlineTarget)
        {
            OfflineTarget = offlineTarget;
        }

        public ICoreObject OfflineTarget { get; }
    }
}
