/*
 * Collects the changes of one notification, grouped per IIECPLObject, and answers queries about
 * them through several change interfaces. Raw core-object events arrive through Add, AddCreation
 * and AddDeletion. These only forward to the IecplConverter, passing this instance along. The
 * public AddObjectCreation, AddObjectDeletion, AddPropertyChange and AddLinkChange methods create
 * or extend the IecplObjectChange for an object, so each object has at most one entry.
 * CumulatedChanges keeps a union of change flags across the whole bucket.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class IecplObjectChanges : IIecplObjectChanges, IObjectChanges<IIECPLObject>, IChangeBucket
  {
    private readonly IecplConverter m_IecplConverter;

    private readonly NotificationType m_NotificationType;
    /// <summary>
    /// Only ever widened with |= and never reset, so it holds every Created, Deleted and property
    /// flag recorded since construction.
    /// </summary>
    private IecplObjectChangeTypes m_CumulatedChanges;

    /// <summary>
    /// One entry per IIECPLObject key. Every change to the same object is merged into that entry,
    /// because a second Dictionary.Add for the key would throw.
    /// </summary>
    private readonly IDictionary<IIECPLObject, IecplObjectChange> m_Object2Changes = new Dictionary<IIECPLObject, IecplObjectChange>();

    public IecplObjectChangeTypes CumulatedChanges => m_CumulatedChanges;

    public IecplObjectChanges(IecplConverter iecplConverter, NotificationType notificationType)
    {
      m_IecplConverter = iecplConverter;

      m_NotificationType = notificationType;
    }

    public NotificationType NotificationType => m_NotificationType;

    public IEnumerable<IIecplObjectChange> GetChangedIecplObjects()
    {
      return m_Object2Changes.Values;
    }

    public bool IsEmpty => m_Object2Changes.Count == 0;

    /// <summary>
    /// Returns null rather than an empty sequence when the object has no entry;
    /// GetChangedProperties below throws instead.
    /// </summary>
    public IEnumerable<IObjectAttributeChange> GetChangedAttributes(IIECPLObject iecplObject)
    {
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecplObjectChange))
      {
        return iecplObjectChange.PropertyChanges;
      }
      return null;
    }

    public IEnumerable<IObjectChange<IIECPLObject>> GetObjectChanges()
    {
      return m_Object2Changes.Values;
    }

    public IEnumerable<IObjectPropertyChange<IIECPLObject>> GetChangedProperties(IIECPLObject changedObject)
    {
      // The indexer throws KeyNotFoundException for an object without an entry, so callers should
      // only ask about objects obtained from GetObjectChanges.
      return m_Object2Changes[changedObject].PropertyChanges;
    }

    /// <summary>
    /// Explicit interface implementation sharing its name with the null-returning GetChangedLinks
    /// below. Only callers going through IObjectChanges&lt;IIECPLObject&gt; reach this throwing
    /// version.
    /// </summary>
    IEnumerable<ILinkDestinationChange<IIECPLObject>> IObjectChanges<IIECPLObject>.GetChangedLinks(IIECPLObject changedObject)
    {
      return m_Object2Changes[changedObject].LinkChanges;
    }

    public IEnumerable<IObjectLinkChange> GetChangedLinks(IIECPLObject iecplObject)
    {
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecplObjectChange))
      {
        return iecplObjectChange.LinkChanges;
      }
      return null;
    }

    /// <summary>
    /// Forwards the change without filtering; the converter decides whether anything is recorded.
    /// </summary>
    public void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange)
    {
      m_IecplConverter.ProcessPropertyChange(this, changedObject, attributeChange);
    }

    public void Add(ICoreObject changedObject, ILinkChange linkChange)
    {
      m_IecplConverter.ProcessLinkChange(this, changedObject, linkChange);
    }

    public void AddCreation(ICoreObject createdObject)
    {
      m_IecplConverter.ProcessCreation(this, createdObject);
    }

    public void AddDeletion(ICoreObject deletedObject)
    {
      m_IecplConverter.ProcessDeletion(this, deletedObject);
    }

    public void AddObjectCreation(ICoreObject createdObject)
    {
      // A core object that does not map to an IIECPLObject is ignored and leaves CumulatedChanges
      // untouched.
      var iecplObject = IecplConverter.GetIecplObject(createdObject);
      if (iecplObject == null)
      {
        return;
      }
      // An object that already has an entry, for instance from earlier property changes, is marked
      // as created in place rather than given a second entry.
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecplObjectChange))
      {
        iecplObjectChange.AddIsCreated();
      }
      else
      {
        // The TRef marker is read from the core object only when the entry is first created.
        var ioc = new IecplObjectChange(m_NotificationType, iecplObject, true, false,
          createdObject.IsTRef);

        m_Object2Changes.Add(iecplObject, ioc);
      }

      m_CumulatedChanges |= IecplObjectChangeTypes.Created; 
    }

    public void AddObjectDeletion(ICoreObject deletedObject)
    {
      var iecplObject = IecplConverter.GetIecplObject(deletedObject);
      if (iecplObject == null)
      {
        return;
      }
      // Follows the same merge rule as creation, so an object created and then deleted in one
      // bucket yields a single entry carrying both flags.
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecplObjectChange))
      {
        iecplObjectChange.AddIsDeleted();
      }
      else
      {
        var ioc = new IecplObjectChange(m_NotificationType, iecplObject, false, true,
          deletedObject.IsTRef);
        m_Object2Changes.Add(iecplObject, ioc);
      }

      m_CumulatedChanges |= IecplObjectChangeTypes.Deleted; 
    }

    public void AddPropertyChange(IecplObjectPropertyChange objectPropertyChange)
    {
      // Search for changed IecplObjects
      var iecplObject = objectPropertyChange.ChangedObject;
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecObjectChange))
      {
        iecObjectChange.Add(objectPropertyChange); // Add another attribute for this object
      }
      else
      {
        // Create a IecplObjectChange and filled attribute info
        m_Object2Changes.Add(iecplObject, new IecplObjectChange(m_NotificationType, objectPropertyChange));
      }

      // Updated whether the change was merged into an existing entry or opened a new one.
      m_CumulatedChanges |= IecplProperty.Convert(objectPropertyChange.IecplProperty); 
    }

    public void AddLinkChange(IecplLinkChangeDescription iecplLinkChangeDescription, ICoreObject
      destination)
    {
      // Search for changed IecplObjects
      var iecplObject = iecplLinkChangeDescription.ChangedObject;
      // Merging goes through IecplObjectChange.Add. That call throws for a link change type other
      // than Added or Removed on a relation already recorded for this object.
      if (m_Object2Changes.TryGetValue(iecplObject, out var iecObjectChange))
      {
        iecObjectChange.Add(iecplLinkChangeDescription, destination);
        return;
      }

      // Create a IecplObjectChange and filled link info
      var iecplLinkDestinationChange = new IecplLinkDestinationChange(iecplObject, iecplLinkChangeDescription, destination);
      // Neither path updates CumulatedChanges, so link changes are visible only through the
      // per-object entries.
      m_Object2Changes.Add(iecplObject, new IecplObjectChange(m_NotificationType, iecplLinkDestinationChange));
    }
  }
}
