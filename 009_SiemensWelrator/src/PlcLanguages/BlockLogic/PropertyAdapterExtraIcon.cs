/*
 * Exposes a block's "not supported" warning icon as a read-only, non-browsable property whose
 * value is the icon or null. Support is computed lazily from the IECPL object's ObjectState and
 * cached in two flags. The cache is cleared when the PLC version info changes, when target info
 * changes, or when null is written to PropertyValue. Subscribing hooks the target-info and
 * object-deleted events, and deletion unhooks them and drops all subscribers. ValidateValue turns
 * the icon into an info message read from the block's IsBlockUnsupportedReason property.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Property Adapter to display the warnings icon
  /// </summary>
  internal sealed class PropertyAdapterExtraIcon
    : PropertyAdapterCommonBase, IPropertyAdapter, IPropertyValidateValue
  {
    private readonly ICoreObject m_CoreObject;
    /// <summary>
    /// With m_NotSupported, this encodes three states: not yet checked (both false), supported
    /// (checked only), and unsupported (m_NotSupported true).
    /// </summary>
    private bool m_AlreadyChecked; /* CheckedAtLeastOnce */
    private bool m_NotSupported; /* IsBlockUnsupported */
    private readonly ITargetInfoContainer m_TargetInfoContainer;
    /// <summary>
    /// Version info seen last. PropertyValue compares it with the current one to decide whether the
    /// cached support state still holds.
    /// </summary>
    private VelvoTroVersionInfo m_VersionInfo;
    private static ImageResource s_IconNotSupported;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
    /// <summary>
    /// Created on first use and then shared by all instances.
    /// </summary>
    private static object IconNotSupported
    {
      get { return s_IconNotSupported ?? (s_IconNotSupported = new ImageResource("Siemens.Simatic.Lang.BlockLogic.dll", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", "ICO_PE_StatusUnsupported")); }
    }

    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    private IIECPLObject IECPLObject
    {
      get { return IecplUtilities.GetIECPLObject(m_CoreObject); }
    }

    public PropertyAdapterExtraIcon(IIECPLObject block)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }
      this.m_CoreObject = block.CoreObject;
      m_TargetInfoContainer = (ITargetInfoContainer)block.PLC;
      m_VersionInfo = ((VELVOTROInfo)m_TargetInfoContainer)?.VersionInfo;
    }

    #region IPropertyAdapter Members

    bool IPropertyAdapter.Browsable
    {
      get { return false; }
    }

    bool IPropertyAdapter.Enable
    {
      get { return true; }
    }

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      add
      {
        // The hooks are attached whenever the handler being added is not already in the invocation
        // list, which includes the first subscriber.
        if (m_PropertyChanged == null || Array.IndexOf(m_PropertyChanged.GetInvocationList(), value) < 0)
        {
          m_TargetInfoContainer.TargetInfoChanged += TargetChangedHandler;
          var coreObjectEvents = this.m_CoreObject as ICoreObjectEvents;
          if (coreObjectEvents != null)
          {
            coreObjectEvents.ObjectDeletedEvent += OnCoreObjectDeleted;
          }
        }
        m_PropertyChanged += value;
      }
      remove
      {
        if (m_PropertyChanged != null)
        {
          m_PropertyChanged -= value;
          // After removal, the hooks are detached if no subscribers remain or the removed handler
          // no longer appears in the list.
          if (m_PropertyChanged == null || Array.IndexOf(m_PropertyChanged.GetInvocationList(), value) < 0)
          {
            m_TargetInfoContainer.TargetInfoChanged -= TargetChangedHandler;
            var coreObjectEvents = this.m_CoreObject as ICoreObjectEvents;
            if (coreObjectEvents != null)
            {
              coreObjectEvents.ObjectDeletedEvent -= OnCoreObjectDeleted;
            }
          }
        }
      }
    }

    string IPropertyAdapter.PropertyName
    {
      get { return "ExtraIcon"; }
    }

    object IPropertyAdapter.PropertyOwner
    {
      get { return m_CoreObject; }
    }

    Type IPropertyAdapter.PropertyType
    {
      get { return typeof(ImageResource); }
    }

    object IPropertyAdapter.PropertyValue
    {
      get
      {
        // A changed version info object clears the cache, so IsBlockUnsupported recomputes support
        // for the new PLC version.
        var versionInfo = IECPLObject.PLC.VersionInfo;
        if (versionInfo != m_VersionInfo)
        {
          Reset();
          m_VersionInfo = versionInfo;
        }

        return IsBlockUnsupported ? IconNotSupported : null;
      }
      set
      {
        // Only null does anything. Any other value is ignored.
        if (value == null)
        {
          Reset();

          if (m_PropertyChanged != null)
          {
            m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(true, true));
          }
          else
          {
            // With no subscribers there is no one to notify, so the object state is invalidated
            // directly instead.
            IECPLObject.ObjectState.Invalidate(); // check point, maybe this method is called during recovery of block 
          }
        }
      }
    }

    private void Reset()
    {
      m_NotSupported = false;
      m_AlreadyChecked = false;
    }

    private bool IsBlockUnsupported // former CheckedAtLeastOnce
    {
      get
      {
        // The first read computes the state and sets m_AlreadyChecked. Later reads return the
        // cached result until Reset clears both flags.
        if (m_NotSupported)
        {
          return true;
        }
        if (m_AlreadyChecked)
        {
          return false;
        }
        var objectState = IECPLObject.ObjectState;
        // Invalidated before IsSupported is read, so the result is recomputed rather than taken
        // from the state's own cache.
        objectState.Invalidate();
        m_NotSupported = !objectState.IsSupported;
        m_AlreadyChecked = true;
        return m_NotSupported;
      }
    }

    bool IPropertyAdapter.ReadOnly
    {
      get { return true; }
    }

    void IPropertyAdapter.SetValueWithoutCommand(object value)
    {
    }

    TypeConverter IPropertyAdapter.TypeConverter
    {
      get { return TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType); }
    }

    object IPropertyAdapter.TypeEditor
    {
      get { return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(System.Drawing.Design.UITypeEditor)); }
    }

    #endregion

    #region IServiceProvider Members

    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    #endregion

    #region IPropertyValidateValue Members

    bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (inputValue == null)
      {
        return false;
      }
      // Starts with an empty info message. The result is true only when the block is unsupported,
      // the input is the very same icon object, and the reason property holds a message cell.
      SetErrorInfo(errorInfo, ErrorState.Info, String.Empty);
      if (IsBlockUnsupported && inputValue == IconNotSupported)
      {
        IPropertyContainer container = ((IServiceProvider)m_CoreObject).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
        if (container == null)
        {
          throw new InvalidOperationException("Couldn't load iecpl objects property container");
        }
        string reasonName = "PlcLanguages.BlockLogic.Block.IsBlockUnsupportedReason";
        // PLC data types read their reason from a different property name.
        if (m_CoreObject.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.UserTypeData)))
        {
          reasonName = "PlcLanguages.BlockLogic.PLCDatatype.IsBlockUnsupportedReason";
        }
        IPropertyAdapter reason = container[reasonName];
        if (reason == null)
        {
          throw new InvalidOperationException("Couldn't get iecpl objects property container");
        }
        IMessageCell messageCell = reason.PropertyValue as IMessageCell;
        if (messageCell != null)
        {
          SetErrorInfo(errorInfo, ErrorState.Info, messageCell.Text.ToString());
          return true;
        }
      }
      return false;
    }

    #endregion

    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
    private void OnCoreObjectDeleted(object sender, CoreObjectEventArgs e)
    {
      // Unhooks both events and clears all subscribers. A later remove then finds
      // m_PropertyChanged null and does nothing.
      m_TargetInfoContainer.TargetInfoChanged -= TargetChangedHandler;
      var coreObjectEvents = m_CoreObject as ICoreObjectEvents;
      if (coreObjectEvents != null)
      {
        coreObjectEvents.ObjectDeletedEvent -= OnCoreObjectDeleted;
      }
      m_PropertyChanged = null;
    }

    private void TargetChangedHandler()
    {
      ((IPropertyAdapter)this).PropertyValue = null; 
    }

    internal void Refresh()
    {
      // Recomputes eagerly without calling Invalidate and marks the state as checked, so the next
      // read reuses this result.
      m_NotSupported = !IECPLObject.ObjectState.IsSupported;
      m_AlreadyChecked = true;
      m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(true, true));
    }
  }
}
