/*
 * Accumulates every change recorded for one IIECPLObject within a notification: creation and
 * deletion flags, a list of property changes, and link changes keyed by relation id. Each
 * constructor starts from a single kind of change. The Add methods merge later changes into the
 * same instance and reject any change that refers to a different object instance. Every recorded
 * change is also written into a SimpleNotificationDescription, which Changes exposes. ChangeTypes
 * rebuilds a flag summary from the stored state each time it is read.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class IecplObjectChange : IIecplObjectChange, IObjectChange<IIECPLObject>
  {
    private readonly SimpleNotificationDescription m_NotificationDescription;

    private readonly NotificationType m_NotificationType;

    private readonly IIECPLObject m_ChangedObject;

    private readonly List<IecplObjectPropertyChange> m_PropertyChanges = new List<IecplObjectPropertyChange>();

    /// <summary>
    /// Keyed by relation id so that repeated additions or removals on the same relation fold into
    /// one IecplLinkDestinationChange instead of separate entries.
    /// </summary>
    private readonly IDictionary<int, IecplLinkDestinationChange> m_LinkChanges = new Dictionary<int, IecplLinkDestinationChange>();

    private bool m_IsCreated;

    private bool m_IsDeleted;

    public IEnumerable<IecplObjectPropertyChange> PropertyChanges => m_PropertyChanges;

    public IEnumerable<IecplLinkDestinationChange> LinkChanges => m_LinkChanges.Values;

    /// <summary>
    /// Used for creation and deletion entries. Each true flag is stored both in the fields that
    /// ChangeTypes reads and in the notification description, which keeps the two views in step.
    /// </summary>
    public IecplObjectChange(NotificationType notificationType, IIECPLObject changedObject, bool isCreated, bool isDeleted, bool isTRef)
    {
      m_NotificationDescription = new SimpleNotificationDescription(notificationType);
      m_NotificationType = notificationType;
      m_ChangedObject = changedObject;
      m_IsCreated = isCreated;
      m_IsDeleted = isDeleted;
      if (isCreated)
      {
        m_NotificationDescription.AddCreated();
      }

      if (isDeleted)
      {
        m_NotificationDescription.AddDeleted();
      }

      // isTRef is recorded only in the description, because ChangeTypes has no matching flag.
      if (isTRef)
      {
        m_NotificationDescription.AddIsTRef();
      }
    }

    /// <summary>
    /// Seeds the entry with one property change and takes the changed object from it, so any later
    /// Add call must pass changes for that same instance.
    /// </summary>
    public IecplObjectChange(NotificationType notificationType, IecplObjectPropertyChange propertyChange)
    {
      m_NotificationDescription = new SimpleNotificationDescription(notificationType);
      m_NotificationType = notificationType;
      m_ChangedObject = propertyChange.ChangedObject;
      m_PropertyChanges.Add(propertyChange);
      m_NotificationDescription.AddProperty(propertyChange.ChangedProperty);
    }

    public IecplObjectChange(NotificationType notificationType, IecplLinkDestinationChange linkChange)
    {
      m_NotificationDescription = new SimpleNotificationDescription(notificationType);
      m_NotificationType = notificationType;
      m_ChangedObject = linkChange.ChangedObject;
      // The dictionary is new at this point, so Add cannot meet a duplicate relation id here.
      m_LinkChanges.Add(linkChange.ChangedLink.RelationId, linkChange);
      m_NotificationDescription.AddLink(linkChange.ChangedLinkExt);
    }

    public NotificationType NotificationType => m_NotificationType;
    /// <summary>
    /// Recomputed on every read. Created and Deleted come from the two flags, and each property
    /// change contributes the flag that IecplProperty.Convert maps it to. Link changes add nothing
    /// to this value.
    /// </summary>
    public IecplObjectChangeTypes ChangeTypes
    {
      get
      {
        IecplObjectChangeTypes iecplObjectChangeTypes = IecplObjectChangeTypes.None;
        if (m_IsCreated)
        {
          iecplObjectChangeTypes |= IecplObjectChangeTypes.Created;
        }

        if (m_IsDeleted)
        {
          iecplObjectChangeTypes |= IecplObjectChangeTypes.Deleted;
        }

        foreach (var propertyChange in m_PropertyChanges)
        {
          iecplObjectChangeTypes |= IecplProperty.Convert(propertyChange.IecplProperty);
        }
        return iecplObjectChangeTypes;
      }
    }

    public INotificationDescription Changes
    {
      get { return m_NotificationDescription; }
    }

    public IIECPLObject ChangedObject => m_ChangedObject;

    /// <summary>
    /// Can be called on an entry that first held only property or link changes, which then also
    /// gains the created marker in its description.
    /// </summary>
    public void AddIsCreated()
    {
      m_IsCreated = true;
      m_NotificationDescription.AddCreated();
    }

    public void AddIsDeleted()
    {
      m_IsDeleted = true;
      m_NotificationDescription.AddDeleted();
    }

    public void Add(IecplObjectPropertyChange propertyChange)
    {
      // Uses an identity check rather than Equals, so a different instance throws
      // BlockLogicException even if it would compare equal.
      if (!ReferenceEquals(propertyChange.ChangedObject, m_ChangedObject))
      {
        throw new BlockLogicException("The IIECPLObject instance is different.");
      }
      m_PropertyChanges.Add(propertyChange);
      m_NotificationDescription.AddProperty(propertyChange.IecplProperty);
    }

    public void Add(IecplLinkChangeDescription
      linkChangeDescription, ICoreObject destination)
    {
      if (!ReferenceEquals(linkChangeDescription.ChangedObject, m_ChangedObject))
      {
        throw new BlockLogicException("The IIECPLObject instance is different.");
      }
      var linkId = linkChangeDescription.RelationId;
      // The first change on a relation id builds the destination change from the description.
      // Later changes on that id must be plain Added or Removed and are appended to the existing
      // entry. For example, an Added followed by a Removed on the same id ends up in one
      // IecplLinkDestinationChange.
      if (!m_LinkChanges.ContainsKey(linkId))
      {
        var linkDestinationChange = new IecplLinkDestinationChange(m_ChangedObject, linkChangeDescription, destination);

        m_LinkChanges.Add(linkId, linkDestinationChange);
      }
      else
      {
        switch (linkChangeDescription.LinkChangeType)
        {
          case LinkChangeTypes.Added:
            m_LinkChanges[linkId].AddLinkAddition(destination);
            break;

          case LinkChangeTypes.Removed:
            m_LinkChanges[linkId].AddLinkRemoval(destination);
            break;

          // Any other change type arriving for a relation that is already recorded throws
          // BlockLogicException.
          default:
            throw new BlockLogicException("Only single LinkAdded or LinkRemoved chnges are expected. Combination to LinkChange will be done automagically.");
        }
      }
      // Reached from both branches, so the description receives every link change, including those
      // merged into an existing entry.
      m_NotificationDescription.AddLink(linkChangeDescription);
    }

  }
}
