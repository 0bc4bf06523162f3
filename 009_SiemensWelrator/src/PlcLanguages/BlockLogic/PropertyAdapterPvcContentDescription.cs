/*
 * Supplies a property adapter that hands property-page content descriptions for an IIECPLObject to
 * the property editor. Reading the value under the name "PvcContentDescriptions" yields a one-item
 * list holding a wrapper. The wrapper forwards to the object's own IPvcContentDescriptionEx and
 * falls back to a default code-block XML description. Writing null under that name resets the
 * object's property page description. Change-event subscriptions are accepted and dropped, so this
 * adapter never notifies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.PropertyEditor;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterPvcContentDescription : IPropertyAdapter, IServiceProvider
  {
    /// <summary>
    /// Lets any IIECPLObject appear as a content description, even when it does not implement
    /// IPvcContentDescriptionEx itself.
    /// </summary>
    private class WrappedPvcContentDescription : IPvcContentDescriptionEx
    {
      private readonly IIECPLObject m_IecplObj;
      private XmlNode m_XmlNode;

      public WrappedPvcContentDescription(IIECPLObject iecplObj)
      {
        if (iecplObj == null)
        {
          throw new ArgumentNullException("iecplObj");
        }

        m_IecplObj = iecplObj;
      }

      public XmlNode XmlNode
      {
        get
        {
          // Only a non-null node from the object is cached. When the object supplies none, it is
          // asked again on each access and the default description is returned.
          if (m_XmlNode == null)
          {
            IPvcContentDescriptionEx pvcContentDescriptionEx = m_IecplObj as IPvcContentDescriptionEx;
            m_XmlNode = ((pvcContentDescriptionEx == null) ? null : pvcContentDescriptionEx.XmlNode);
          }

          return m_XmlNode ?? PvcContentDescriptionFactory.GetDefaultPvcXmlDescriptionForCodeBlock();
        }
      }

      public IReadOnlyDictionary<string, object> CreateTargetObjects(IWorkingContext uiWorkingContext, PropertyPageConfiguration propertyPageConfiguration)
      {
        IPvcContentDescriptionEx pvcContentDescriptionEx = m_IecplObj as IPvcContentDescriptionEx;
        // Returns null when the object has no IPvcContentDescriptionEx to create the target
        // objects.
        return (pvcContentDescriptionEx == null) ? null : pvcContentDescriptionEx.CreateTargetObjects(uiWorkingContext, propertyPageConfiguration);
      }
    }

    private readonly string m_AttributeName;

    private readonly IIECPLObject m_IecplObject;

    public PropertyAdapterPvcContentDescription(IIECPLObject iecplObject, string name)
    {
      m_IecplObject = iecplObject;
      m_AttributeName = name;
    }

    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add { }
      remove { }
    }

    public bool Browsable { get { return true; } }

    public bool Enable { get { return true; } }

    public string PropertyName { get { return m_AttributeName; } }

    public object PropertyOwner { get { return m_IecplObject; } }

    public Type PropertyType { get { return typeof(string); } }

    public object PropertyValue
    {
      get
      {
        // Any other attribute name reads as null. A new wrapper and list are built on every read.
        if (m_AttributeName == "PvcContentDescriptions")
        {
          return new List<IPvcContentDescriptionEx>() { new WrappedPvcContentDescription(m_IecplObject) };
        }

        return null;
      }

      set
      {
        // Only a null write under this name has an effect; other values and names are ignored.
        if (m_AttributeName == "PvcContentDescriptions" && value == null)
        {
          InternalUtilities.ResetPropertyPageDescription(m_IecplObject);
        }
      }
    }

    public bool ReadOnly { get { return false; } }

    public void SetValueWithoutCommand(object value)
    {
      IPropertyDirectAccess propertyDirectAccess = (IPropertyDirectAccess)m_IecplObject;
      if (propertyDirectAccess != null)
      {
        propertyDirectAccess.SetValueWithoutCommand(m_AttributeName, value);
      }
    }

    public TypeConverter TypeConverter { get { return null; } }

    public object TypeEditor { get { return null; } }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this as IPropertyValidateValue;
      }
      return null;
    }
  }
}
