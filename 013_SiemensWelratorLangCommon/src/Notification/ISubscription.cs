using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A subscription for objects, beeing able to notify the changes.
    /// </summary>
    /// <typeparam name="TCallback">Sink of the subscription.</typeparam>
    /// <typeparam name="TChange">Type of the changes.</typeparam>
    /// <typeparam name="TObject">Type of the notified objects.</typeparam>
    /// <typeparam name="TDescription">Type of the description of the notifications.</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes",
        Justification = "APPROVED TIA V16")]
    [PublicUse]
    public interface ISubscription<out TCallback, TChange, TObject, TDescription>
        where TCallback : IObjectChanges<TChange, TObject, TDescription>
        where TChange : IObjectChange<TObject, TDescription>
        where TDescription : INotificationDescription
    {
        /// <summary>
        ///     Subscribe the callback for handling of changes.
        /// </summary>
        /// <param name="callback">The callback for handling of changes.</param>
        void Subscribe(Action<TCallback> callback);

        /// <summary>
        ///     Unsubscribe the callback.
        /// </summary>
        void Unsubscribe();
    }
}
