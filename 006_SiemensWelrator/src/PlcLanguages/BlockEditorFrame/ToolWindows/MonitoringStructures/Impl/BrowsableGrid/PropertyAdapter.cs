using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Read-only adapter of a fixed value under a property name (the name column of the root).
  /// Values written to it are discarded and it never raises change events.
  /// </summary>
  class PropertyAdapter : IPropertyAdapter
  {
    private readonly object m_PropertyOwner;
    private readonly string m_PropertyName;
    private readonly string m_Value;

    public PropertyAdapter(object propertyOwner, string propertyName, string value)
    {
      m_PropertyOwner = propertyOwner;
      m_PropertyName = propertyName;
      m_Value = value;
    }

    public object PropertyValue
    {
      get
      {
        return m_Value;
      }
      set
      {
        // nothing to do
      }
    }

    public void SetValueWithoutCommand(object value)
    {
      // nothing to do
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return null;
      }
    }

    public object TypeEditor
    {
      get
      {
        return null;
      }
    }

    public bool ReadOnly
    {
      get
      {
        return true;
      }
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public bool Enable
    {
      get
      {
        return true;
      }
    }

    public object PropertyOwner
    {
      get
      {
        return m_PropertyOwner;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof(string);
      }
    }

    public string PropertyName
    {
      get
      {
        return m_PropertyName;
      }
    }

    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      // no DataBinding
      add { }
      remove { }
    }

    public object GetService(Type serviceType)
    {
      // no services supported
      return null;
    }
  }
}
