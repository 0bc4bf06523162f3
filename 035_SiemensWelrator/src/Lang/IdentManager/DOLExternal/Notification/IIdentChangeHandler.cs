using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Identm-._net interface for adIdentModule-implementation
    /// </summary>
    [PublicUse]
    public interface IIdentChangeHandler
    {
        /// <summary>
        /// Handle ident changes.
        /// </summary>
        /// <param name="notificationType">the notification type</param>
        /// <param name="identChanges">the ident changes</param>
        void HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges);
    }
}
