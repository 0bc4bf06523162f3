using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Notification.Builtin;
using IModelChanges = Siemens.Automation.ObjectFrame.Notification.IModelChanges;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// A proxy class for fast and efficient access of properties.
  /// </summary>
  internal class PropertyOperator : IDisposable
  {
    /// <summary>
    /// Set only while OnChanged is attached to the adapter. OnChanged drops events while it is
    /// false.
    /// </summary>
    private bool m_ForwardingPropertyEventsActive;
    private readonly ICoreObject m_CoreObject;
    private readonly string m_PropertyName;
    private IPropertyAdapter m_PropertyAdapter;

    /// <summary>
    /// Occurs when any property of the proxi subject has changed.
    /// Access must be controlle via the methods <see cref="StartForwardingPropertyEvents"/> and <see cref="StopForwardingPropertyEvents"/>.
    /// </summary>
    public event EventHandler<PropertyAdapterUpdateEventArgs> Changed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyOperator"/> class.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <exception cref="System.ArgumentNullException">propertyName</exception>
    public PropertyOperator(ICoreObject coreObject, string propertyName)
    {
      // An empty name is rejected in the same way as null, with ArgumentNullException.
      if (String.IsNullOrEmpty(propertyName))
      {
        throw new ArgumentNullException("propertyName");
      }

      m_CoreObject = coreObject;
      m_PropertyName = propertyName;
      m_ForwardingPropertyEventsActive = false;
    }

    /// <summary>
    /// Public dispose.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Gets the PropertyAdapter.
    /// </summary>
    public IPropertyAdapter Adapter
    {
      get
      {
        // Created on first use. A null result is not cached, so each access retries until the
        // container supplies an adapter.
        return m_PropertyAdapter ?? (m_PropertyAdapter = GetPropertyAdapter());
      }
    }

    /// <summary>
    /// Checks whether the PropertyAdapter os valid for use.
    /// </summary>
    private bool AdapterIsValid
    {
      get
      {
        return Adapter != null;
      }
    }

    /// <summary>
    /// Gets the property value (maybe null).
    /// </summary>
    /// <returns>Value of the property: obj</returns>
    public object GetValue()
    {
      if (AdapterIsValid)
      {
        return Adapter.PropertyValue;
      }
      return null;
    }

    /// <summary>
    /// Starts the forwarding of PropertyChanged event.
    /// </summary>
    public void StartForwardingPropertyEvents()
    {
      // Each call attaches the handler again, so calling it twice forwards every change twice.
      if (AdapterIsValid)
      {
        Adapter.PropertyChanged += OnChanged;
        m_ForwardingPropertyEventsActive = true;
      }
    }

    /// <summary>
    /// Stops the forwarding of PropertyChanged event.
    /// </summary>
    private void StopForwardingPropertyEvents()
    {
      if (AdapterIsValid)
      {
        // The flag is cleared before detaching, so an event already running is dropped instead of
        // forwarded.
        m_ForwardingPropertyEventsActive = false;
        Adapter.PropertyChanged -= OnChanged;
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Subscribers are cleared first, so no event reaches them while the adapter is detached.
        Changed = null;
        StopForwardingPropertyEvents();

      }
    }

    /// <summary>
    /// Provides Eventhandling for the <see cref="PropertyOperator.Changed" />-event in context with this class.
    /// </summary>
    /// <param name="sender">sender event origin.</param>
    /// <param name="e">the event args of the event.</param>
    private void OnChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // Forwards with the adapter as sender, not this operator.
      if (m_ForwardingPropertyEventsActive && Changed != null)
      {
        Changed(sender, e);
      }
    }

    /// <summary>
    /// Returns the property adapter of the class.
    /// </summary>
    /// <returns>the PropertyAdapter.</returns>
    private IPropertyAdapter GetPropertyAdapter()
    {
      if (m_CoreObject == null)
      {
        return null;
      }
      IPropertyContainer container = m_CoreObject.GetCoreService(typeof (IPropertyContainer)) as IPropertyContainer;
      if (container == null)
      {
        return null;
      }
      // Returns whatever the container holds for the name; an unknown name depends on the
      // container's indexer.
      return container[m_PropertyName];
    }
  }
}
