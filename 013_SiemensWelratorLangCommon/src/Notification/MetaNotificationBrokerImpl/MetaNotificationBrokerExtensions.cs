/*
 * Reach the core persistence service from a working context and take the project context and
 * notification service from it. Any null step in the chain yields null rather than an exception.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal static class MetaNotificationBrokerExtensions
    {
        /// <summary>
        /// The explicit cast returns null when Load returns null, and throws if the loaded object
        /// is not an ICorePersistence.
        /// </summary>
        internal static ICorePersistence GetCorePersistenceFromWorkingContext(this IWorkingContext workingContext) =>
            (ICorePersistence)workingContext?.DlcManager?.Load("Siemens.Automation.ObjectFrame.CorePersistence");

        internal static ICoreContext GetProjectWorkingContextFromWorkingContext(
            this IWorkingContext workingContext)
        {
            if (workingContext == null)
                return null;

            return workingContext.GetCorePersistenceFromWorkingContext()?.ProjectContext;
        }

        internal static INotificationService GetNotificationService(
            this IWorkingContext workingContext)
        {
            var corePersistence = workingContext?.GetCorePersistenceFromWorkingContext();
            if (corePersistence == null)
                return null;

            // The bool result of TryGetService is ignored, and whatever it leaves in the out
            // argument is returned.
            corePersistence.TryGetService(out INotificationService notService);
            return notService;
        }
    }
}
