/*
 * Notification strategy for nets that must not see ident merges. Any merged ident in a change set
 * aborts with IdentEventHandlerException, so this handler never changes the net and NetWasModified
 * is always false.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler.NotifyHandler
{
  internal class NotifyHandlerNoMergePermitted : IFLDNotificationHandler
  {
    public NotifyHandlerNoMergePermitted()
    {
    }

    public bool NetWasModified
    {
      get
      {
        // ident merge is not allowed and throws an exception, so we can return false.
        return false;
      }
    }

    public void NotificationHandler(IIdentManagerCookie notificationCookie,
                                    NotificationType notificationType,
                                    ExtendedIdentChangeTypes extendedIdentChangeTypes,
                                    IIdentChanges identChanges)
    {
      if (notificationCookie == null)
      {
        throw new ArgumentNullException("notificationCookie");
      }

      if (identChanges != null)
      {
        // The body throws on the first merged entry, so the loop only tests whether any merge
        // exists; a null or merge-free change set passes silently.
        foreach (var mergedIdent in identChanges.GetMergedIdents(notificationCookie))
        {
          throw new IdentEventHandlerException("Ident merge event is not supported by FLD");
        }
      }
    }

    /// <summary>
    /// The handler holds no state, so there is nothing to release.
    /// </summary>
    public void OnDispose()
    {
    }
  }
}
