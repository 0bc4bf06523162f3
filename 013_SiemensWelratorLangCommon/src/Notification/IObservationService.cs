using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A observation service to create subscriptions.
    /// </summary>
    /// <typeparam name="TInitialiser">Type of the initialiser</typeparam>
    /// <typeparam name="TSubscription">Type of the subscription</typeparam>
    /// <typeparam name="TCallback">Type of the callback target</typeparam>
    /// <typeparam name="TChange">Type of the changes.</typeparam>
    /// <typeparam name="TObject">Type of the observed objects.</typeparam>
    /// <typeparam name="TDescription">Type of the descriptions.</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes",
        Justification = "APPROVED TIA V16")]
    [PublicUse]
    public interface IObservationService<in TInitialiser, out TSubscription,
        TCallback, TChange, TObject, TDescription>
        where TSubscription : ISubscription<TCallback, TChange, TObject, TDescription>
        where TCallback : IObjectChanges<TChange, TObject, TDescription>
        where TChange : IObjectChange<TObject, TDescription>
        where TDescription : INotificationDescription
    {
        /// <summary>
        ///     Creates a subscription.
        /// </summary>
        /// <returns>
        ///     A new subscription.
        /// </returns>
        TSubscription CreateSubscription(TInitialiser initialiser);
    }
}
