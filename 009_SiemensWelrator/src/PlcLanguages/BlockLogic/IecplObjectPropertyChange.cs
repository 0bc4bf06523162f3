/*
 * Wraps one property change on an IIECPLObject as a notification record, pairing the changed
 * object with the IecplProperty that changed and, optionally, the underlying ISafeAttributeChange.
 * AttributeName is chosen by property kind. The old value comes only from that attribute change,
 * and only while it reports IsOldValueEvtalinble; a SimpleSafeAttributeChange ties that flag to
 * its InvalidationHandle.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices.Online;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class IecplObjectPropertyChange : Notifications.IObjectAttributeChange, IObjectPropertyChange<IIECPLObject>
  {
    private readonly IIECPLObject m_ChangedObject;
    private readonly IecplProperty m_Property;
    private readonly ISafeAttributeChange m_AttributeChange;
    /// <summary>
    /// Copied from the attribute change at construction; it stays null when the two-argument
    /// constructor is used.
    /// </summary>
    private readonly string m_OrigAttributeName;

    internal IecplProperty IecplProperty
    {
      get { return m_Property; }
    }

    public string AttributeName
    {
      get
      {
        // Name maps to an empty string and BlockTitle to the captured attribute name, which is
        // null without an attribute change; every other kind reports the property's own
        // PropertyName.
        switch((IecplProperty.Is)m_Property)
        {
          case IecplProperty.Is.Name:
            return string.Empty;

          case IecplProperty.Is.BlockTitle:
            return m_OrigAttributeName;

          default:
            return m_Property.PropertyName;
        }
      }
    }

    public IIECPLObject ChangedObject
    {
      get
      {
        return m_ChangedObject;
      }
    }

    public IPropertyDescription ChangedProperty
    {
      get
      {
        return m_Property;
      }
    }

    /// <summary>
    /// Built this way, GetOldPropertyValue returns null instead of throwing.
    /// </summary>
    public IecplObjectPropertyChange(IIECPLObject changedObject, IecplProperty property)
    {
      m_ChangedObject = changedObject;
      m_Property = property;
    }

    public IecplObjectPropertyChange(IIECPLObject changedObject, IecplProperty property, ISafeAttributeChange attributeChange)
    {
      m_ChangedObject = changedObject;
      m_Property = property;
      m_AttributeChange = attributeChange;
      // Reading AttributeName here needs a non-null attributeChange; passing null throws at
      // construction.
      m_OrigAttributeName = attributeChange.AttributeName;
    }

    public object GetOldValue()
    {
      return GetOldPropertyValue();
    }

    /// <summary>
    /// Without an attribute change this returns null. With one, it returns the old value while it
    /// is available and otherwise throws, so an unavailable value is never confused with a real
    /// null.
    /// </summary>
    public object GetOldPropertyValue()
    {
      if(null != m_AttributeChange)
      {
        if(m_AttributeChange.IsOldValueEvtalinble)
          return m_AttributeChange.GetOldValue();
        else
          throw new InvalidOperationException("This method is only allowed to be called inside the scope of the registered notification handler.");
      }
      else
        return null;
    }
  }
}
