using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;

/// <summary>
/// Arguments for event 'ObjectChangedEvent'.
/// </summary>
internal class CoreNotificationsObjectChangedEventArgs : EventArgs
{
    /// <summary>
    /// Changed core object.
    /// </summary>
    public ICoreObject ChangedCoreObject { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CoreNotificationsObjectChangedEventArgs"/> class.
    /// </summary>
    public CoreNotificationsObjectChangedEventArgs(ICoreObject changedCoreObject)
    {
        // May hold an object that is already deleted, because the lookup returns deleted objects.
        ChangedCoreObject = changedCoreObject;
    }
}
