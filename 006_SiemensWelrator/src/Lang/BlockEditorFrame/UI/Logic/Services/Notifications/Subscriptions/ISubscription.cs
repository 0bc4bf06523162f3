/*
 * A disposable, prioritized subscription that can flush delayed notifications or unsubscribe; the
 * generic form adds a covariant Id.
 */
using System;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions
{
    public interface ISubscription : IDisposable
    {
        int Priority { get; }
        void InvokeDelayedNotifications();
        void Unsubscribe();
    }

    public interface ISubscription<out TId> : ISubscription
    {
        TId Id { get; }
    }
}
