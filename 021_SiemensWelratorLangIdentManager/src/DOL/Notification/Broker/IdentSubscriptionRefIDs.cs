/*
 * Narrows a subscription to a fixed list of ref ids. An ident matches when its RefId is in the
 * list, and a merge matches when any subscribed id is the merge target or one of the deleted ref
 * ids, whichever ident the merge entry is keyed by.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Automation.ObjectFrame.Notification;
  using DOLExternal.Ident;
  using DOLExternal.Notification;
  using DOLExternal.Workflow;

  internal class IdentSubscriptionRefIDs : IdentSubscription
  {
    private readonly IList<int> m_RefIds;

    public IList<int> SubscribedRefIds => m_RefIds;

    public IdentSubscriptionRefIDs(NotificationType notificationType, IdentChangeTypes changesOfInterest,
                                   IList<int> refIds, Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler, IIdentManagerCookie cookieObject)
      : base(notificationType, changesOfInterest, notificationHandler, cookieObject)
    {
      // The list is kept by reference, so changes to the caller's list alter this filter.
      this.m_RefIds = refIds;
    }

    public IdentSubscriptionRefIDs(NotificationType notificationType, ExtendedIdentChangeTypes changesOfInterest,
                                   IList<int> refIds, Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler, IIdentManagerCookie cookieObject) :
                                   base(notificationType, changesOfInterest, notificationHandler, cookieObject)
    {
      this.m_RefIds = refIds;
    }

    public override bool ShouldBeNotified(IEnumerable<IIdent> changedIdents, IDictionary<IIdent, MergedIdentsAndOverallChangeType> mergedIdents)
    {
      // Direct changes are checked first; merge entries are scanned only when no changed ident
      // matches.
      if (changedIdents.Any(ident => IsSubscribedForThisIdent(ident)))
      {
        return true;
      }
      foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> entry in mergedIdents)
      {
        if (IsSubscribedForIdentMerge(entry.Key, entry.Value))
        {
          return true;
        }
      }

      return false;
    }

    public override bool IsSubscribedForThisIdent(IIdent ident)
    {
      // Uses IList.Contains, so each check is linear in the number of subscribed ids.
      return this.m_RefIds.Contains(ident.RefId);
    }

    public override bool IsSubscribedForIdentMerge(IIdent ident, MergedIdentsAndOverallChangeType mergeInfo)
    {
      // Subscribed to 12, a merge with target 5 and deleted ids 12 and 13 matches through the
      // deleted list; an empty subscription list never matches.
      foreach (int subscribedId in m_RefIds)
      {
        if (mergeInfo.MergedIdents.TargetIdentRefId == subscribedId ||
            mergeInfo.MergedIdents.DeletedIdentRefId.Contains(subscribedId))
        {
          return true;
        }
      }

      return false;
    }
  }
}
