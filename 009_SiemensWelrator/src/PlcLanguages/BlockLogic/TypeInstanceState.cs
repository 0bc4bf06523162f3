/*
 * Tracks whether an IECPL object is a locked instance of a library user type and reports when that
 * state changes. The constructor picks one of two implementations once: objects whose core object
 * type is enabled get one that listens to the core object's InstanceOf and IsInWork property
 * adapters, and all others get one that always reports false. On each adapter change the supported
 * implementation recomputes its flags. Only when something changed does it refresh the object's
 * property container and then raise Changed, which the outer class forwards. Dispose must be
 * called to detach the adapter handlers.
 */
using System;
using System.Diagnostics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  [DebuggerDisplay("TypeInstanceState [ IecplObject: {m_CurrentIecplObject.Name}, IsSupported: {m_Implementation.IsSupported}, IsLocked: {m_Implementation.IsLocked}]")]
  internal sealed class TypeInstanceState : IDisposable
  {
    #region Nested Types

    /// <summary>
    /// Both implementations fulfil this contract, so the outer class never has to check which one
    /// it holds.
    /// </summary>
    private interface IImplementation : IDisposable
    {
      event EventHandler<EventArgs> Changed;

      bool IsSupported { get; }

      bool IsLocked { get; }
    }

    /// <summary>
    /// The add and remove accessors are empty, so subscribers are dropped and Changed is never
    /// raised for unsupported objects.
    /// </summary>
    private sealed class NotSupportedIecplObjectImplementation : IImplementation
    {
      #region Interface IImplementation

      public event EventHandler<EventArgs> Changed
      {
        add { }
        remove { }
      }

      public bool IsSupported
      {
        get { return false; }
      }

      public bool IsLocked
      {
        get { return false; }
      }

      #endregion

      #region Interface IDisposable

      public void Dispose() {}

      #endregion
    }

    private sealed class SupportedIecplObjectImplementation : IImplementation
    {
      #region Fields

      private readonly IIECPLObject m_IecplObject;
      private readonly IPropertyAdapter m_InstanceOfPropertyAdapter;
      private readonly IPropertyAdapter m_InWorkPropertyAdapter;
      /// <summary>
      /// Lets Dispose run more than once without detaching the handlers twice.
      /// </summary>
      private bool m_Disposed;
      /// <summary>
      /// Cached so that Update can report a change when only IsInWork flips while the locked flag
      /// stays the same.
      /// </summary>
      private bool m_IsInWork;
      private bool m_IsLockedInstanceOfLibraryUserType;

      #endregion

      #region Construction

      public SupportedIecplObjectImplementation(IIECPLObject iecplObject)
      {
        m_IecplObject = iecplObject;

        m_InstanceOfPropertyAdapter = m_IecplObject.CoreObject.GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.InstanceOf");
        m_InstanceOfPropertyAdapter.PropertyChanged += HandleInstanceOfPropertyAdapterChanged;

        m_InWorkPropertyAdapter = m_IecplObject.CoreObject.GetAdapter("Siemens.Automation.CommonServices.Library.IsInWork");
        m_InWorkPropertyAdapter.PropertyChanged += HandleInWorkPropertyAdapterChanged;

        // Sets the initial flags without raising Changed, since no handler can be attached yet.
        Update();
      }

      #endregion

      #region Events

      public event EventHandler<EventArgs> Changed;

      #endregion

      #region Interface IImplementation

      public bool IsSupported
      {
        get { return true; }
      }

      public bool IsLocked
      {
        get { return m_IsLockedInstanceOfLibraryUserType; }
      }

      #endregion

      #region Interface IDisposable
      public void Dispose()
      {
        if (m_Disposed)
        {
          return;
        }

        m_InstanceOfPropertyAdapter.PropertyChanged -= HandleInstanceOfPropertyAdapterChanged;
        m_InWorkPropertyAdapter.PropertyChanged -= HandleInWorkPropertyAdapterChanged;

        m_Disposed = true;
      }
      #endregion

      #region EventHandlers

      private void HandleInstanceOfPropertyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
        UpdateWithNotification();
      }

      private void HandleInWorkPropertyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
        UpdateWithNotification();
      }

      #endregion

      #region Methods

      /// <summary>
      /// Returns true only when a stored flag changed. Example: InstanceOf set and IsInWork false
      /// gives locked true; if IsInWork then becomes true, locked turns false and the method
      /// returns true. A non-boolean IsInWork leaves the previous state untouched and reports no
      /// change.
      /// </summary>
      private bool Update()
      {
        var newIsInWork = m_InWorkPropertyAdapter.PropertyValue as bool?;
        if (newIsInWork == null)
        {
          // Property not supported by all types
          return false;
        }

        var newIsLockedInstanceOfLibraryUserTypeChanged = (m_InstanceOfPropertyAdapter.PropertyValue != null) &&
                                                          (newIsInWork.Value == false);

        // With InstanceOf null, locked stays false, but an IsInWork flip still counts as a change
        // and leads to a notification.
        if ((newIsLockedInstanceOfLibraryUserTypeChanged == m_IsLockedInstanceOfLibraryUserType) &&
            (newIsInWork == m_IsInWork))
        {
          return false;
        }

        m_IsLockedInstanceOfLibraryUserType = newIsLockedInstanceOfLibraryUserTypeChanged;
        m_IsInWork = newIsInWork.Value;
        return true;
      }

      private void UpdateWithNotification()
      {
        if (!Update())
        {
          return;
        }

        // The container's listeners are refreshed before Changed subscribers run.
        var dict = m_IecplObject.GetLanguageService(typeof(IIecplPropertyContainer)) as IPropertyAdapterDictionary;
        if (dict != null)
        {
          dict.FireAllPropertyChangedEvent();
        }

        // Copies the delegate first so that a handler removed in the meantime cannot leave a null
        // to invoke.
        var changed = Changed;
        if (changed != null)
        {
          changed(this, EventArgs.Empty);
        }
      }

      #endregion
    }
    #endregion

    #region Fields

    private readonly IIECPLObject m_CurrentIecplObject;
    private readonly IImplementation m_Implementation;

    #endregion

    #region Construction

    public TypeInstanceState(IIECPLObject currentIecplObject)
    {
      if (currentIecplObject == null)
      {
        throw new ArgumentNullException("currentIecplObject");
      }
      m_CurrentIecplObject = currentIecplObject;

      // Decided once here, and the implementation field is readonly, so a later change of the core
      // object type is not picked up.
      if (LibraryTypeHelper.EnabledCoreObjectType(m_CurrentIecplObject.CoreObject))
      {
        m_Implementation = new SupportedIecplObjectImplementation(m_CurrentIecplObject);
      }
      else
      {
        m_Implementation = new NotSupportedIecplObjectImplementation();
      }
    }

    #endregion

    #region Properties

    public bool IsLockedInstanceOfLibraryUserType
    {
      get { return m_Implementation.IsLocked; }
    }

    #endregion

    #region Events

    /// <summary>
    /// Subscriptions go straight to the implementation and are ignored when the object is
    /// unsupported.
    /// </summary>
    public event EventHandler<EventArgs> Changed
    {
      add { m_Implementation.Changed += value; }
      remove { m_Implementation.Changed -= value; }
    }

    #endregion

    #region Interface IDisposable
    public void Dispose()
    {
      m_Implementation.Dispose();
    }
    #endregion
  }
}
