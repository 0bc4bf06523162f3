using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Defines a component that extends description with a collection of core objects.
    /// </summary>
    /// <typeparam name="TRelation">Relation type.</typeparam>
    [PublicUse]
    public interface IDescriptionWithRelation<out TRelation> : INotificationDescription
    {
        /// <summary>
        ///     Gets the collection of related objects.
        /// </summary>
        IEnumerable<TRelation> Relations { get; }
    }
}
