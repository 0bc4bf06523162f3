using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
  /// <summary>
  /// Handle notifications for data block link changes
  /// </summary>
  internal class DbLinkChangedNotificationManager : NotificationQueueEntry
  {
    #region data fields

    /// <summary>
    /// List for handling DbLinkChanged events
    /// </summary>
    private readonly IDictionary<IIECPLObject, ICoreObject> m_ChangedLinks;

    #endregion

    /// <summary>
    /// Prevents a default instance of the <see cref="DbLinkChangedNotificationManager"/> class from being created.
    /// </summary>
    private DbLinkChangedNotificationManager() 
      : base(SubscriptionKeys.OnDbLinkChanged)
    {
      // Maps each changed data block to the object its link now points to. A data block can appear
      // as a key only once.
      m_ChangedLinks = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<IIECPLObject, ICoreObject>();
    }

    /// <summary>
    /// Creates the instance.
    /// </summary>
    /// <returns></returns>
    internal static DbLinkChangedNotificationManager CreateInstance()
    {
      return new DbLinkChangedNotificationManager();
    }

    /// <summary>
    /// Notifies the handler.
    /// </summary>
    /// <param name="notificationHandler">The ident notification handler.</param>
    public override void HandleNotification(IIdentNotificationHandler notificationHandler)
    {
      // When no relevant link changed, the handler is not called and no transaction is opened.
      if (m_ChangedLinks.Count != 0)
      {
        // The parent exchange is reported inside a handler transaction.
        using (notificationHandler.Transaction())
        {
          notificationHandler.OnDataBlockParentExchanged(m_ChangedLinks);
        }
      }
    }

    /// <summary>
    /// Collects all relevant DB link change notifications for the specified target.
    /// </summary>
    /// <param name="changes">All changes.</param>
    public void CollectRelevantNotifications(IObjectChanges<IIECPLObject> changes)
    {      
      // For every changed object, only the link changes on the two generated-from relations are
      // kept.
      foreach (IObjectChange<IIECPLObject> change in changes.GetObjectChanges())
      {
        IIECPLObject chObj = change.ChangedObject;
        foreach (ILinkChangeDescription linkChange in change.Changes.Links)
        {
          if (DataBlockData.IsGeneratedFrom == (RelationId) linkChange.RelationId ||
              DataBlockData.GeneratedFromMaster == (RelationId) linkChange.RelationId)
          {
            // Reads every changed link of the object, not only the link that matched. If the
            // object has both relations changed, this inner loop runs again, and the later
            // destination replaces the earlier one for the same key.
            foreach (ILinkDestinationChange<IIECPLObject> destLink in changes.GetChangedLinks(chObj))
            {
              // Only the new destination is stored. For a removed link the value may be empty.
              ICoreObject cObj = destLink.AddedLinkObject;
              m_ChangedLinks[chObj] = cObj;
            }
          }
        }
      }
    }
  }
}
