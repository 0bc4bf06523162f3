/*
 * Read-only adapter that reports one fixed value of an IECPL object. Only the name
 * "DetailedSupportInformation" returns something, read from the object cast to IecplObjectBase,
 * and any other name yields null. Change events, writes and SetValueWithoutCommand do nothing, and
 * GetService serves only IPropertyAdapter.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// For internal use to pick a property to be displayed in property views.
  /// </summary>
  internal class PropertyAdapterInternalValuePicker : IPropertyAdapter
  {
    #region ctor

    private readonly IIECPLObject m_IecplObject;

    private readonly Type m_AttributeType;

    private readonly string m_AttributeName;

    /// <summary>
    /// No argument is checked. A null iecplObject fails only later, when PropertyOwner or
    /// PropertyValue dereferences it.
    /// </summary>
    public PropertyAdapterInternalValuePicker(IIECPLObject iecplObject, Type attributType, string attributeName)
    {
      m_IecplObject = iecplObject;
      m_AttributeType = attributType;
      m_AttributeName = attributeName;
    }

    #endregion 

    #region IPropertyAdapter Members

    public bool Browsable
    {
      get { return true; }
    }

    public bool Enable
    {
      get { return true; }
    }

    /// <summary>
    /// Never raises, and subscriptions are discarded.
    /// </summary>
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add { }
      remove { }
    }

    public string PropertyName
    {
      get { return m_AttributeName; }
    }

    public object PropertyOwner
    {
      get { return m_IecplObject.CoreObject; }
    }

    public Type PropertyType
    {
      get { return m_AttributeType; }
    }

    public object PropertyValue
    {
      get
      {
        if (m_AttributeName == "DetailedSupportInformation")
        {
          // The cast throws InvalidCastException if the object does not derive from
          // IecplObjectBase.
          return ((IecplObjectBase)m_IecplObject).DetailedSupportInformation;
        }
        return null;
      }
      // Assignments are ignored.
      set { }
    }

    public bool ReadOnly
    {
      get { return true; }
    }

    public void SetValueWithoutCommand(object value)
    {
    }

    public TypeConverter TypeConverter
    {
      get { return null; }
    }

    public object TypeEditor
    {
      get { return null; }
    }
    #endregion

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
      if (serviceType != typeof(IPropertyAdapter))
        return null;
      return this;
    }

    #endregion
  }
}
