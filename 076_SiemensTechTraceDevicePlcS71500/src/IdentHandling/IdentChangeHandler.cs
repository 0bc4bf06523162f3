using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.IdentHandling
{
    /// <summary>
    /// This klass is used to receive ident change notifications from the ident manager.
    /// </summary>
    internal class IdentChangeHandler : AdapterDlcBase, IIdentChangeHandler
    {
        /// <summary>
        /// Handles a collection of ident changes.
        /// </summary>
        /// <param name="notificationType">Type of the notification</param>
        /// <param name="identChanges">The ident changes.</param>
        void IIdentChangeHandler.HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges)
        {
            // check parameter
            ExceptionHelper.ThrowIfNull(identChanges, "identChanges");
            // Only the arguments are validated; the changes themselves are not processed here.
            ExceptionHelper.ThrowIfEqual(notificationType, NotificationType.None, "notificationType");
        }
    }
}
