using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Defines a component that extends description with a collection of attributes.
    /// </summary>
    /// <typeparam name="TAttribute">Attribute type.</typeparam>
    [PublicUse]
    public interface IDescriptionWithAttribute<out TAttribute> : INotificationDescription
    {
        /// <summary>
        ///     Gets the attributes.
        /// </summary>
        IEnumerable<TAttribute> Attributes { get; }
    }
}
