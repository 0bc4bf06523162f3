/*
 * Exposes a read-only "FullName" string property of an IECPL object through the property adapter
 * interface. The value is the fully qualified name of the object's namespace entity service when
 * one is present, otherwise the object's plain Name. Change notification is relayed: the first
 * subscriber hooks this adapter onto the object's "Name" adapter, and removing the last subscriber
 * unhooks it. While nobody listens, the Name adapter holds no reference to this adapter.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic
{
  internal class PropertyAdapterFullName : IPropertyAdapter, IServiceProvider
  {
    private IIECPLObject m_IecplObject;

    public PropertyAdapterFullName(IIECPLObject iecplObject)
    {
      m_IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
    }

    #region IPropertyAdapter Members

    public bool Browsable
    {
      get { return true; }
    }
    public bool Enable
    {
      get { return true; }
    }
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        // The Name adapter is subscribed only when the private event goes from null to non-null,
        // so exactly one forwarding handler is attached; if the object has no Name adapter,
        // subscribers are stored but never raised.
        if (m_PropertyChanged == null)
        {
          IPropertyAdapter propertyAdapter = m_IecplObject.TryGetPropertyAdapter("Name");
          if (propertyAdapter != null)
          {
            propertyAdapter.PropertyChanged += HandleNamePropertyChanged;
          }
        }
        m_PropertyChanged += value;
      }
      remove
      {
        m_PropertyChanged -= value;
        // Removing a handler that was never added leaves the list unchanged; the Name adapter is
        // detached only once the list becomes empty.
        if (m_PropertyChanged == null)
        {
          IPropertyAdapter propertyAdapter = m_IecplObject.TryGetPropertyAdapter("Name");
          if (propertyAdapter != null)
          {
            propertyAdapter.PropertyChanged -= HandleNamePropertyChanged;
          }
        }
      }
    }
    public object PropertyOwner
    {
      get { return m_IecplObject; }
    }
    public object PropertyValue
    {
      get
      {
        var namespaceItem = m_IecplObject.GetService<Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity>();
        // Name is the fallback when the object offers no namespace entity service.
        if (namespaceItem is null)
        {
          return m_IecplObject.Name;
        }
        else
        {
          return namespaceItem.FullyQualifiedName;
        }
      }
      set
      {
        throw new NotSupportedException("Setting the FQN is currently not possible!");
      }
    }
    public bool ReadOnly
    {
      get { return true; }
    }
    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      return null;
    }
    public void SetValueWithoutCommand(object value)
    {
      throw new NotSupportedException("Setting the FQN is currently not possible!");
    }

    /// <summary>
    /// TypeConverter and TypeEditor are never assigned, so both stay null.
    /// </summary>
    public TypeConverter TypeConverter { get; }

    public object TypeEditor { get; }

    public string PropertyName { get; } = "FullName";

    public Type PropertyType { get; } = typeof(string);

    #endregion

    #region Events

    private void HandleNamePropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // Re-raises the Name change with this adapter as sender and passes the original event args
      // through unchanged.
      m_PropertyChanged?.Invoke(this, e);
    }

    #endregion

    private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
  }
}
