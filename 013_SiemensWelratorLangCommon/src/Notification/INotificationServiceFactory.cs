using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Defines a factory for creation of notification services.
    /// </summary>
    internal interface INotificationServiceFactory
    {
        /// <summary>
        ///     Gets a core object lifetime notification services.
        /// </summary>
        /// <param name="typeIds">Meta types to track.</param>
        /// <returns>A core object lifetime notification services for a given type id.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "APPROVED TIA V16")]
        ICoreObjectLifetimeNotificationService GetCoreObjectLifetimeNotificationService(IEnumerable<TypeId> typeIds);
    }
}
