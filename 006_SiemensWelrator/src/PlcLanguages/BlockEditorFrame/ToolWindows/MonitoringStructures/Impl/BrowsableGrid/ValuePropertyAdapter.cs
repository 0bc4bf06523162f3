using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Read-only adapter of an online value column (value, value_in, value_out): shows the debug string
  /// of its debug support and raises a change when the support's values are updated. Without a debug
  /// support (no online values for the owner) the value is null.
  /// </summary>
  class ValuePropertyAdapter : IPropertyAdapter
  {
    private readonly object m_PropertyOwner;
    private readonly AdapterDebugSupport m_DebugSupport;

    public ValuePropertyAdapter(object propertyOwner, AdapterDebugSupport debugSupport)
    {
      m_PropertyOwner = propertyOwner;
      m_DebugSupport = debugSupport;
    }

    public object PropertyValue
    {
      get
      {
        return m_DebugSupport != null ? m_DebugSupport.DebugString : null;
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
        // The container names the column by its key; the adapter answers for the value column.
        return ColumnSupport.ColumnNames.Value;
      }
    }

    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        if (m_DebugSupport != null && m_Listeners == null)
        {
          m_DebugSupport.ValuesUpdated += OnValuesUpdated;
        }
        m_Listeners += value;
      }
      remove
      {
        m_Listeners -= value;
        if (m_DebugSupport != null && m_Listeners == null)
        {
          m_DebugSupport.ValuesUpdated -= OnValuesUpdated;
        }
      }
    }

    private EventHandler<PropertyAdapterUpdateEventArgs> m_Listeners;

    private void OnValuesUpdated(object sender, EventArgs e)
    {
      m_Listeners?.Invoke(this, new PropertyAdapterUpdateEventArgs());
    }

    public object GetService(Type serviceType)
    {
      // The debug support serves the online services of the value.
      return serviceType.IsInstanceOfType(m_DebugSupport) ? m_DebugSupport : null;
    }
  }
}
