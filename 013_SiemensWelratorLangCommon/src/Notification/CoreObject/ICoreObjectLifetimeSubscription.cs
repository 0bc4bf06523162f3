using Siemens.Automation.ObjectFrame;
using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A subscription that allows adding lifetime changes.
    /// </summary>
    /// <typeparam name="T">Type of the subscription.</typeparam>
    /// <typeparam name="TSubscription">Type of this subscription</typeparam>
    [PublicUse]
    public interface ICoreObjectLifetimeSubscription<T, out TSubscription> :
        ICoreObjectSubscription<T> where T : ICoreObjectSubscription<T>
        where TSubscription : ICoreObjectSubscription<T>
    {
        /// <summary>
        ///     Add creation changes.
        /// </summary>
        /// <returns>
        ///     this with creation-options.
        /// </returns>
        TSubscription NotifyCreation();

        /// <summary>
        ///     Add deletion changes.
        /// </summary>
        /// <returns>
        ///     this with deletion-options.
        /// </returns>
        TSubscription NotifyDeletion();
    }
}
