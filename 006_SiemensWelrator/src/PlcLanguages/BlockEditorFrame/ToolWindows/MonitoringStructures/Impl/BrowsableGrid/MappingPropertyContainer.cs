/*
 * Wraps a property container so that properties can be requested under other names. AddMapping
 * records a new name against an old one. On a hit, the indexer fetches the original adapter by its
 * old name and wraps it in a RenamingPropertyAdapter, which reports the new name and forwards
 * everything else. Unmapped names, the property list and ObjectChanged go straight to the original
 * container.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Helper class to map the name of a property to a different one.
  /// </summary>
  internal class MappingPropertyContainer : IPropertyContainer
  {
    private readonly IPropertyContainer m_OriginalPropertyContainer;
    /// <summary>
    /// Keyed by the new name with the old name as value, because lookups arrive under the new name.
    /// </summary>
    private readonly IDictionary<string, string> m_PropertyAdapterMapping =
      new Dictionary<string, string>();

    /// <summary>
    /// Initializes a new instance of the <see cref="MappingPropertyContainer"/> class.
    /// </summary>
    /// <param name="originalContainer">The property container to wrap with name mapping.</param>
    public MappingPropertyContainer(IPropertyContainer originalContainer)
    {
      if (originalContainer == null)
        throw new ArgumentNullException("originalContainer");

      m_OriginalPropertyContainer = originalContainer;
    }

    /// <summary>
    /// Add a new mapping for a property.
    /// </summary>
    /// <param name="oldName">The name in the original container.</param>
    /// <param name="newName">The new name to use.</param>
    public void AddMapping(string oldName, string newName)
    {
      // Dictionary.Add throws ArgumentException if newName is already mapped and
      // ArgumentNullException if it is null. One old name may still be exposed under several new
      // names.
      m_PropertyAdapterMapping.Add(newName, oldName);
    }

    #region IPropertyContainer Members

    public IPropertyAdapter this[string name]
    {
      get 
      {
        string oldName;
        // Example: after AddMapping("Value", "value_in"), this["value_in"] returns the original
        // "Value" adapter renamed to "value_in", while this["Value"] still returns the original
        // adapter unwrapped.
        if (m_PropertyAdapterMapping.TryGetValue(name, out oldName))
        {
          var originalPropertyAdapter = m_OriginalPropertyContainer[oldName];
          // A new wrapper is created on every access, so two reads of the same mapped name return
          // distinct objects.
          var propertyAdapter = new RenamingPropertyAdapter(name, originalPropertyAdapter);
          return propertyAdapter;
        }
        else
        {
          return m_OriginalPropertyContainer[name];
        }
      }
    }

    public IList<string> Properties
    {
      get
      {
        // Lists the original container's names; the mapped new names do not appear in this list.
        return m_OriginalPropertyContainer?.Properties;
      }
    }

    public event EventHandler ObjectChanged
    {
      add
      {
        if (m_OriginalPropertyContainer != null)
        {
          m_OriginalPropertyContainer.ObjectChanged += value;
        }
      }
      remove
      {
        if (m_OriginalPropertyContainer != null)
        {
          m_OriginalPropertyContainer.ObjectChanged -= value;
        }
      }
    }
    #endregion
    /// <summary>
    /// Changes only PropertyName; the value, type, owner, flags, services and change notifications
    /// all come from the wrapped adapter.
    /// </summary>
    private class RenamingPropertyAdapter : IPropertyAdapter
    {
      private readonly IPropertyAdapter m_PropertyAdapter;

      public RenamingPropertyAdapter(string propertyName, IPropertyAdapter propertyAdapter)
      {
        PropertyName = propertyName;
        m_PropertyAdapter = propertyAdapter;
      }

      #region IPropertyAdapter members
      public object GetService(Type serviceType)
      {
        // Precondition: the wrapped adapter implements IServiceProvider, otherwise this cast
        // throws InvalidCastException.
        return ((IServiceProvider)m_PropertyAdapter).GetService(serviceType);
      }

      public object PropertyValue
      {
        get
        {
          return m_PropertyAdapter.PropertyValue;
        }
        set
        {
          m_PropertyAdapter.PropertyValue = value;
        }
      }

      public void SetValueWithoutCommand(object value)
      {
        m_PropertyAdapter.SetValueWithoutCommand(value);
      }

      public System.ComponentModel.TypeConverter TypeConverter
      {
        get
        {
          return m_PropertyAdapter.TypeConverter;
        }
      }

      public object TypeEditor
      {
        get
        {
          return m_PropertyAdapter.TypeEditor;
        }
      }

      public bool ReadOnly
      {
        get
        {
          return m_PropertyAdapter.ReadOnly;
        }
      }

      public bool Browsable
      {
        get
        {
          return m_PropertyAdapter.Browsable;
        }
      }

      public bool Enable
      {
        get
        {
          return m_PropertyAdapter.Enable;
        }
      }

      #endregion

      public string PropertyName { get; }

      public object PropertyOwner
      {
        get
        {
          return m_PropertyAdapter.PropertyOwner;
        }
      }

      public Type PropertyType
      {
        get
        {
          return m_PropertyAdapter.PropertyType;
        }
      }

      public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
      {
        add
        {
          // Handlers are attached to the wrapped adapter itself, so whatever it raises reaches
          // them unchanged.
          m_PropertyAdapter.PropertyChanged += value;
        }
        remove
        {
          m_PropertyAdapter.PropertyChanged -= value;
        }
      }
    }

  }
}
