using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Notification
{
    /// <summary>
    /// This interface is only used by the "Extended Facets" project add-in to unload external notification handling on project close.
    /// </summary>
    public interface IExtendedNotificationHandling
    {
        /// <summary>
        /// Called before the notification handling is invoked.
        /// </summary>
        /// <returns>true if successfull, false otherwise.</returns>
        bool TryUnloadExternalNotificationHandling();
    }
}
