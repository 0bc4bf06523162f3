using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A Callback target.
    ///     An object, which can be informed about changes.
    /// </summary>
    /// <typeparam name="TCallback">Type of me</typeparam>
    /// <typeparam name="TChange">Type of changes</typeparam>
    /// <typeparam name="TObject">Type of observed objects</typeparam>
    /// <typeparam name="TDescription">Type of descriptions</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes",
        Justification = "APPROVED TIA V16")]
    internal interface ICallbackTarget<in TCallback, TChange, TObject, TDescription>
        where TCallback : IObjectChanges<TChange, TObject, TDescription>
        where TChange : IObjectChange<TObject, TDescription>
        where TDescription : INotificationDescription
    {
        /// <summary>
        ///     Gets the action which is invoked to change the state of the callback target.
        ///     If you unregister the callback target, the observed changes should change TCallback to the stopped state.
        /// </summary>
        Action<TCallback> Callback { get; }
    }
}
