/*
 * Extends the ident changes view with a query that returns the merged idents recorded for one
 * notification type.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;


    internal interface IIdentChangesInternal : IIdentChanges
    {
        IEnumerable<MergedIdents> GetMergedIdents(NotificationType notificationType);
    }
}
