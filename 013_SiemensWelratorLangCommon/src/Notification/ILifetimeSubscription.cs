using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A subscription that allows adding lifetime changes.
    /// </summary>
    /// <typeparam name="TCallback">Type of target</typeparam>
    /// <typeparam name="TChange">Type of changes</typeparam>
    /// <typeparam name="TObject">Type of objects.</typeparam>
    /// <typeparam name="TDescription">Type of descriptions.</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes",
        Justification = "APPROVED TIA V16")]
    internal interface ILifetimeSubscription<out TCallback, TChange, TObject, TDescription> :
        ISubscription<TCallback, TChange, TObject, TDescription>
        where TCallback : IObjectChanges<TChange, TObject, TDescription>
        where TChange : IObjectChange<TObject, TDescription>
        where TDescription : INotificationDescription
    {
        /// <summary>
        ///     Adds creation changes.
        /// </summary>
        /// <returns>
        ///     this with creation-changes.
        /// </returns>
        ISubscription<TCallback, TChange, TObject, TDescription> AddInstanceCreation();

        /// <summary>
        ///     Adds deletion changes.
        /// </summary>
        /// <returns>
        ///     this with deletion-changes.
        /// </returns>
        ISubscription<TCallback, TChange, TObject, TDescription> AddInstanceDeletion();
    }
}
