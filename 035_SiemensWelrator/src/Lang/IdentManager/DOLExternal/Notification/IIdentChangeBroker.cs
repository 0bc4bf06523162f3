using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Identm-._net interface for adIdentModule-implementation ("server-side")
    /// Receiver of global ident events
    /// </summary>
    [PublicUse]
    public interface IIdentChangeBroker
    {
        /// <summary>
        /// Notify events send to clients.
        /// </summary>
        /// <param name="notificationType">the notification type</param>
        void NotifyClients(NotificationType notificationType);

        /// <summary>
        /// Gets the ident manager. Only for internal purposes and tests!
        /// </summary>
        IIdentManagerExternal IdentManager { get; }

        /// <summary>
        /// Adds the component ident merge.
        /// </summary>
        /// <param name="mergeTargetRefId">The merge target ref id.</param>
        /// <param name="mergedIdent">The merged ident.</param>
        void AddIdentMerge(uint mergeTargetRefId, IIdent mergedIdent);
    }
}
