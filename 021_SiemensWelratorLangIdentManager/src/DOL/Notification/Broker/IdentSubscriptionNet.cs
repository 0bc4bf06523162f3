/*
 * Narrows a subscription to idents that have at least one location in a given net. All filter
 * methods reduce to IsSubscribedForThisIdent, which scans an ident's locations for the stored net
 * id. Merge info is ignored, so a merge counts only through the ident it is keyed by.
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

  /// <summary>
  /// This class describes the subscrition of a client for changes of network local idents.
  /// </summary>
  internal sealed class IdentSubscriptionNet : IdentSubscription
  {
    private readonly int m_NetId;

    public int NetId => m_NetId;

    public IdentSubscriptionNet(NotificationType notificationType, IdentChangeTypes changesOfInterest,
      int netId, Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler, IIdentManagerCookie cookieObject) :
      base(notificationType, changesOfInterest, notificationHandler, cookieObject)
    {
      m_NetId = netId;
    }

    public IdentSubscriptionNet(NotificationType notificationType, ExtendedIdentChangeTypes changesOfInterest,
      int netId, Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler, IIdentManagerCookie cookieObject) :
      base(notificationType, changesOfInterest, notificationHandler, cookieObject)
    {
      m_NetId = netId;
    }

    public override bool ShouldBeNotified(IEnumerable<IIdent> changedIdents, IDictionary<IIdent, MergedIdentsAndOverallChangeType> mergedIdents)
    {
      // True if any changed ident or any merged-ident key lies in the net; Any stops at the first
      // match, and empty inputs contribute nothing.
      return changedIdents.Any(ident => IsSubscribedForThisIdent(ident)) ||
             mergedIdents.Keys.Any(ident => IsSubscribedForThisIdent(ident));
    }

    public override bool IsSubscribedForThisIdent(IIdent ident)
    {
      // An ident without locations never matches; one with locations in nets 3 and 7 matches a
      // subscription for net 7 at its second location.
      foreach (var location in ident.Locations)
      {
        if (location.NetId == m_NetId)
        {
          return true;
        }
      }

      return false;
    }

    public override bool IsSubscribedForIdentMerge(IIdent ident, MergedIdentsAndOverallChangeType mergeInfo)
    {
      // Only the ident's own net membership decides; the merge info is not consulted.
      return IsSubscribedForThisIdent(ident);
    }
  }
}
