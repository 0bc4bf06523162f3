/*
 * Reacts to changes that can alter how idents are displayed: a change of the context object's name
 * or namespace, and top-level interface members being created, deleted or renamed. A namespace
 * change first merges unlinked idents that now coincide and then reports a display change for
 * every other ident the namespace check picks out. Interface member changes reduce the items to
 * sets of lower-cased first-level names and compare them against global type and named-value-type
 * idents. Every display change goes through NotifyDisplayChange, which also updates dependent
 * idents through NotificationHelper and appends their events to the same dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ProxyChanges = Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications.BlockInterfaceChangeType;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
  internal class NamespaceChangedHandler : INamespaceChangedHandler
  {
    /// <summary>
    /// Supplies storage, the context, the namespace check, ident lookup and dispatchers; it is set
    /// once in the constructor and shared by all handlers.
    /// </summary>
    private readonly IIdentManagerPrivate m_IdentManager;

    public NamespaceChangedHandler(IIdentManagerPrivate identManager)
    {
      m_IdentManager = identManager;
    }

    public ObjectId ContextObjectId
    {
      get
      {
        return m_IdentManager.Context.ContextObject.Id;
      }
    }

    public void OnNameOrNamespaceChanged()
    {
      // When there is no internal context the method returns before anything is buffered or
      // dispatched.
      var internalContext = m_IdentManager.InternalContext;
      if (internalContext == null)
      {
        return;
      }

      var dispatcher = m_IdentManager.ActiveEventDispatcher;

      // The stored namespace is read before BufferNamespaceOfContextObjectChange is called, and
      // the new one comes from the live context, so the pair can be compared.
      var oldNamespace = m_IdentManager.StorageManager.GetStoredNamespaceOfContextObject();
      var newNamespace = internalContext.NamespaceOfContextObject;

      // Buffering happens before the change kind is known, so the change is buffered even when the
      // kind turns out to be None.
      m_IdentManager.StorageManager.BufferNamespaceOfContextObjectChange();

      var identsToCheck = m_IdentManager.CheckAdaptNamespace;
      var changeKindData = identsToCheck.DetermineNamespaceChangeKind(newNamespace, oldNamespace);
      if (changeKindData == NamespaceChangeKind.None)
      {
        return;
      }

      // Merge unlinked idents e.g. unlinkedSymbol <-> A.B.unlinkedSymbol
      // This is not done in UNIT_ASSIGNMENT_CHANGED because a A.B unit change is always propagated as NAMESPACE_OF_CONTEXT_OBJECT_CHANGED
      var handledRefIds = TryMergeUnlinkedIdents(changeKindData, dispatcher);

      // Idents whose RefId was returned by the merge step already got a merged event, so they are
      // skipped here and are not reported twice.
      foreach (var ident in identsToCheck.GetRelevantIdentsForNamespaceChange(changeKindData, newNamespace, oldNamespace))
      {
        if (!handledRefIds.Contains(ident.RefId))
        {
          NotifyDisplayChange(ident, dispatcher);
        }
      }
    }

    public void OnInterfaceItemCreated(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
    {
      // Only first-level members count; their current names are lower-cased so later lookups
      // ignore case.
      var createdItems = items
        .Where(IsFirstLevelMember)
        .Select(i => i.Member.Name.ToLowerInvariant())
        .ToList();

      if (createdItems.Any())
      {
        CheckForDisplayChangeOfGlobalIdents(new HashSet<string>(createdItems), new HashSet<string>(), eventDispatcher);
      }
    }

    public void OnInterfaceItemDeleted(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
    {
      // A deleted item is matched by the first element of its original name path, lower-cased.
      var deletedItems = items
        .Where(IsFirstLevelMember)
        .Select(i => i.OriginalNamePath.First().ToLowerInvariant())
        .ToList();

      if (deletedItems.Any())
      {
        CheckForDisplayChangeOfGlobalIdents(new HashSet<string>(), new HashSet<string>(deletedItems), eventDispatcher);
      }
    }

    public void OnInterfaceItemModified(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
    {
      // New names go into the created set and original names into the deleted set, so a rename
      // such as Motor to Pump is checked both as the arrival of pump and the removal of motor.
      var modifiedItems = new HashSet<string>();
      var modifiedItemsByOldName = new HashSet<string>();
      foreach (var item in items)
      {
        if (!IsFirstLevelMember(item))
        {
          continue;
        }

        // Only modifications flagged as PathDependentInformation can change a display name; items
        // without a Member are skipped because their new name is needed.
        if (!item.Changes.HasFlag(ProxyChanges.PathDependentInformation))
        {
          continue;
        }

        if (item.Member == null)
        {
          continue;
        }

        modifiedItems.Add(item.Member.Name.ToLowerInvariant());
        modifiedItemsByOldName.Add(item.OriginalNamePath.First().ToLowerInvariant());
      }

      if (modifiedItems.Any() || modifiedItemsByOldName.Any())
      {
        CheckForDisplayChangeOfGlobalIdents(modifiedItems, modifiedItemsByOldName, eventDispatcher);
      }
    }

    private void CheckForDisplayChangeOfGlobalIdents(HashSet<string> createdItems, HashSet<string> deletedItems, IIdentEventDispatcher eventDispatcher)
    {
      // Despite their names, both flags are true at once for a modification; each is true when its
      // set is non-empty.
      var onlyDeletedItems = deletedItems.Any();
      var onlyCreatedItems = createdItems.Any();

      foreach (var ident in GetRelevantGlobalIdents())
      {
        var displayName = ident.Display();

        // Idents with a null or empty display text cannot change, so they are skipped.
        if (string.IsNullOrEmpty(displayName))
        {
          continue;
        }

        if (onlyCreatedItems)
        {
          string identNameGlobalCode;
          // The display is computed again with local checking turned off; if that differs from the
          // normal display, ignoring case, a newly created local member now shadows the global
          // name.
          using (((IRestrictedSymbolsScopeModify)m_IdentManager.RestrictedSymbolsScopeInstance).DisableLocalCheckMode())
          {
            identNameGlobalCode = ident.Display();
          }

          if (!displayName.Equals(identNameGlobalCode, System.StringComparison.InvariantCultureIgnoreCase))
          {
            NotifyDisplayChange(ident, eventDispatcher);
            // A reported ident skips the deleted-name test, so each ident is notified at most once
            // per call.
            continue;
          }
        }

        if (onlyDeletedItems)
        {
          // Only the first dotted segment is compared; for display text Pump.Speed and a deleted
          // pump, the ident is reported.
          var names = displayName.Split(new[] {"."}, System.StringSplitOptions.None);
          if (deletedItems.Contains(names.First().ToLowerInvariant()))
          {
            NotifyDisplayChange(ident, eventDispatcher);
          }
        }
      }
    }

    private void NotifyDisplayChange(IIdentPrivate ident, IIdentEventDispatcher eventDispatcher)
    {
      // Two events are queued for the same ident: the general display change and the extended
      // display-name change.
      eventDispatcher.AddChangedIdent(ident, NotificationType.Changed, IdentChangeTypes.DisplayChanged);
      eventDispatcher.AddChangedIdent(ident, NotificationType.Changed, ExtendedIdentChangeTypes.DisplayNameChanged);

      ident.DirtyAttributes.SetDirty(BaseIdentAttributes.Text);
      // The flag is set only while dependent idents are adapted in UpdateInternalReferences and is
      // cleared right after, so it never outlives this call.
      ident.IdentModifiedState |= IdentModified.TextChange_OnlyInternalForComputingUpdate;
      var dependentEventDispatcher = NotificationHelper.UpdateInternalReferences(ident, eventDispatcher, m_IdentManager);
      eventDispatcher.AppendEvents(dependentEventDispatcher);
      ident.IdentModifiedState &= ~IdentModified.TextChange_OnlyInternalForComputingUpdate;
    }

    /// <summary>
    /// Returns true only for a non-empty MemberID at depth 1, that is a top-level member of the
    /// interface.
    /// </summary>
    private bool IsFirstLevelMember(INotificationProxyItem item)
    {
      return item.MemberID != MemberID.Empty && item.MemberID.Depth == 1;
    }

    private IEnumerable<IIdentPrivate> GetRelevantGlobalIdents()
    {
      var allIdents = new List<IIdent>();

      // all global idents use type names, so they are always references to plc data types
      allIdents.AddRange(m_IdentManager.GetIdentsByType<ITypeOperand>());

      // all named value types are only defined in global scope, so we have to check also named value types for dependency
      allIdents.AddRange(m_IdentManager.GetIdentsByType<INamedValueTypeIdent>(false));

      // Every collected ident is cast directly to IIdentPrivate.
      return allIdents.Select(a => (IIdentPrivate) a);
    }

    private HashSet<int> TryMergeUnlinkedIdents(NamespaceChangeKind changeKind, IIdentEventDispatcher eventDispatcher)
    {
      // Returns the RefIds of the idents that survived a merge; the set is empty for
      // NamespaceChangeKind.None or when nothing merged.
      var handledRefIds = new HashSet<int>();

      if (changeKind == NamespaceChangeKind.None)
      {
        return handledRefIds;
      }

      // The list is built with ToList before the loop, so the deletions inside the loop do not
      // change the sequence being walked.
      var unlinkedIdents = m_IdentManager.GetIdentsByType<IIdent>(false).ToList();
      unlinkedIdents.AddRange(m_IdentManager.GetIdentsByType<ISimaticStorage>(false));

      foreach (var unlinkedIdent in unlinkedIdents)
      {
        var identPrivate = unlinkedIdent as IIdentPrivate;
        if (identPrivate == null)
        {
          continue;
        }

        var createdIdents = new List<IIdent>();
        var mergedIdents = new List<IIdent>();

        // this is actually a simpified test for MergeUnclassedIdents of the 2 existing cases:
        //      the first entry added as a unit entry and added the namespace name,
        //      the first entry is added with a namespace and the node was a unit entry of the same unit
        // we are sure that the namespaces doesn't matter, but to more restricted test is done here to avoid tests with mass data
        identPrivate.TriggerAdaptInternal(createdIdents, mergedIdents, false);
        if (mergedIdents.Count == 0)
        {
          // no change
          continue;
        }

        // The first merged ident is the one that remains; the unlinked ident is reported as merged
        // into it and then deleted.
        var remainingIdent = mergedIdents[0];

        // Merged key: old deleted, new changed
        eventDispatcher.AddMergedIdents(unlinkedIdent, remainingIdent, NotificationType.Changed);

        m_IdentManager.DeleteIdent(unlinkedIdent, true);

        handledRefIds.Add(remainingIdent.RefId);
      }

      return handledRefIds;
    }
  }
}
