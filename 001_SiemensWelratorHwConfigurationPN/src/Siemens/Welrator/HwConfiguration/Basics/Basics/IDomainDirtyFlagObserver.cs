using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Tells its subscribers when the data of one domain became dirty (e.g. must be planned again).</summary>
    public interface IDomainDirtyFlagObserver
    {
        /// <summary>The key of the domain observed.</summary>
        int DomainKey { get; }

        bool IsDirty { get; }

        event EventHandler DirtyFlagChangedEvent;

        /// <summary>Raised when the last subscriber of <see cref="DirtyFlagChangedEvent"/> left.</summary>
        event EventHandler LastSubscriberRemovedEvent;

        /// <summary>Marks the domain dirty and tells the subscribers.</summary>
        void DirtyFlagChanged();

        /// <summary>Marks the domain clean again.</summary>
        void ResetDirtyFlagChanged();
    }
}
