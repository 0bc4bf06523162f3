using Siemens.Automation.ObjectFrame;
using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A subscription that allows adding attribute changes.
    /// </summary>
    /// <typeparam name="T">Type of the subscription.</typeparam>
    /// <typeparam name="TSubscription">Type of this subscription</typeparam>
    [PublicUse]
    public interface ICoreObjectAttributeSubscription<T, out TSubscription> :
        ICoreObjectSubscription<T>
        where T : ICoreObjectSubscription<T>
        where TSubscription : ICoreObjectSubscription<T>
    {
        /// <summary>
        ///     Adds a attribute change.
        /// </summary>
        /// <param name="descriptor">Descriptor of the attribute change.</param>
        /// <returns>
        ///     this with change.
        /// </returns>
        TSubscription AddAttribute(AttributeDescriptor descriptor);
    }
}
