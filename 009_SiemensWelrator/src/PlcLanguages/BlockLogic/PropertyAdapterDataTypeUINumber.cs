/*
 * Wraps an inner property adapter and forwards most members to it. It adds its own read-only rule
 * and forwards change notifications from the library item's in-work state. The constructor
 * requires the inner adapter to also implement IPropertyAdapterExtend, IPropertyValidateValue and
 * IIecplPropertyAdapter, because later members cast to them. A value is written only when ReadOnly
 * is false. That needs the IECPL flag unset, the inner adapter writable, the optional outer
 * provider returning false, and the object's library version being in work. The first
 * PropertyChanged subscriber hooks the inner adapter and the IsInWork adapter, and removing the
 * last one unhooks both.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  class PropertyAdapterDataTypeUINumber : IPropertyAdapterExtend, IPropertyValidateValue, IIecplPropertyAdapter
  {
    /// <summary>
    /// Copied from the inner adapter once, in the constructor. After that it changes only through
    /// AccessPrefix, and IsAccessValid compares against it.
    /// </summary>
    private string m_AccessPrefix;
    /// <summary>
    /// Set only through SetReadOnly. When true, ReadOnly returns true before any other check runs.
    /// </summary>
    private bool m_IECPLReadOnly;

    private readonly IPropertyAdapter m_HostedAdapter;
    /// <summary>
    /// Looked up lazily when the first subscriber arrives and cleared when the last one leaves. It
    /// stays null while there are subscribers if the lookup found no adapter.
    /// </summary>
    private IPropertyAdapter m_LibItemInWorkAdapter;
    private readonly ICoreObject m_CoreObject;
    private readonly string m_PropertyName;
    /// <summary>
    /// May be null, because the constructor does not check it. ReadOnly skips it when null.
    /// </summary>
    private readonly Func<IPropertyAdapter, bool> m_OuterReadOnlyProvider;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

    public PropertyAdapterDataTypeUINumber(ICoreObject coreObject, string propertyName, IPropertyAdapter innerAdapter,
      Func<IPropertyAdapter, bool> outerReadOnlyProvider)

    {
      if (null == coreObject)
      {
        throw new ArgumentNullException("coreObject", "A valid, non null core-object needs to be provided!");
      }
      if (String.IsNullOrEmpty(propertyName))
      {
        throw new ArgumentNullException("propertyName", "The property-name must neither be null not empty!");
      }
      if (null == innerAdapter)
      {
        throw new ArgumentNullException("innerAdapter", "A non null aggregating property-adapter needs to be provided!");
      }
      // These checks make a wrong inner adapter fail here, instead of with an InvalidCastException
      // in a later member that casts to the interface.
      if (!(innerAdapter is IPropertyAdapterExtend))
      {
        throw new ArgumentException("The object does not implement the interface IPropertyAdapterExtend!", "innerAdapter");
      }
      if (!(innerAdapter is IPropertyValidateValue))
      {
        throw new ArgumentException("The object does not implement the interface IPropertyValidateValue!", "innerAdapter");
      }
      if (!(innerAdapter is IIecplPropertyAdapter))
      {
        throw new ArgumentException("The object does not implement the interface IIecplPropertyAdapter!", "innerAdapter");
      }

      this.m_HostedAdapter = innerAdapter;
      this.m_CoreObject = coreObject;

      m_AccessPrefix = ((IPropertyAdapterExtend)this.m_HostedAdapter).AccessPrefix;


      this.m_PropertyName = propertyName;
      this.m_OuterReadOnlyProvider = outerReadOnlyProvider;
    }

    #region IPropertyAdapter Members

    bool IPropertyAdapter.Browsable
    {
      get { return this.m_HostedAdapter.Browsable; }
    }

    bool IPropertyAdapter.Enable
    {
      get { return this.m_HostedAdapter.Enable; }
    }

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      add
      {
        // Taken before the handler is added, so the inner hooks are attached only on the
        // transition from zero subscribers to one.
        var firstSubscriber = (null == this.m_PropertyChanged);
        this.m_PropertyChanged += value;
        if (firstSubscriber)
        {
          this.m_HostedAdapter.PropertyChanged += HostedAdapter_PropertyChanged;
          if (null == m_LibItemInWorkAdapter)
          {
            m_LibItemInWorkAdapter = GetLibItemInWorkAdapter(m_CoreObject);
          }
          if (null != m_LibItemInWorkAdapter)
          {
            m_LibItemInWorkAdapter.PropertyChanged += LibItemInWorkAdapter_PropertyChanged;
          }
        }
      }
      remove
      {
        this.m_PropertyChanged -= value;
        // Reached with a null delegate only after every subscriber is gone. Only then are both
        // inner hooks detached and the IsInWork adapter dropped, so the next first subscriber
        // looks it up again.
        if (null == this.m_PropertyChanged)
        {
          this.m_HostedAdapter.PropertyChanged -= HostedAdapter_PropertyChanged;
          if (null != m_LibItemInWorkAdapter)
          {
            m_LibItemInWorkAdapter.PropertyChanged -= LibItemInWorkAdapter_PropertyChanged;
            m_LibItemInWorkAdapter = null;
          }
        }
      }
    }

    /// <summary>
    /// Passes null arguments, which FirePropertyChangedEvent replaces with
    /// VisualizationChangedUpdateArgs. The in-work state feeds ReadOnly, not the value.
    /// </summary>
    private void LibItemInWorkAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      FirePropertyChangedEvent(null);
    }

    private void HostedAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      FirePropertyChangedEvent(e);
    }

    string IPropertyAdapter.PropertyName
    {
      get
      {
        return m_PropertyName;
      }
    }

    object IPropertyAdapter.PropertyOwner
    {
      get { return this.m_HostedAdapter.PropertyOwner; }
    }

    Type IPropertyAdapter.PropertyType
    {
      get { return this.m_HostedAdapter.PropertyType; }
    }

    object IPropertyAdapter.PropertyValue
    {
      get { return this.m_HostedAdapter.PropertyValue; }
      set
      {
        // A write while read-only is silently dropped, with no exception and no notification.
        if (false == ((IPropertyAdapter)this).ReadOnly)
        {
          this.m_HostedAdapter.PropertyValue = value;
        }
      }
    }

    bool IPropertyAdapter.ReadOnly
    {
      get
      {
        // Checks run from the local flag to the inner adapter, then the outer provider, then the
        // library state. The first one that reports read-only wins.
        if (m_IECPLReadOnly || this.m_HostedAdapter.ReadOnly)
        {
          return true;
        }

        // The provider receives this wrapper, not the inner adapter.
        if (m_OuterReadOnlyProvider != null && m_OuterReadOnlyProvider.Invoke(this))
        {
          return true;
        }

        // With no other reason to block editing, the property is writable only while the library
        // version is in work. For example, a deleted object is reported as not in edit state, so
        // it is read-only.
        return !IsInLibEditState(m_CoreObject);
      }
    }

    void IPropertyAdapter.SetValueWithoutCommand(object value)
    {
      this.m_HostedAdapter.SetValueWithoutCommand(value);
    }

    TypeConverter IPropertyAdapter.TypeConverter
    {
      get { return this.m_HostedAdapter.TypeConverter; }
    }

    object IPropertyAdapter.TypeEditor
    {
      get { return this.m_HostedAdapter.TypeEditor; }
    }

    #endregion

    #region IServiceProvider Members

    object IServiceProvider.GetService(Type serviceType)
    {
      return ((IServiceProvider)this.m_HostedAdapter).GetService(serviceType);
    }


    #endregion

    #region IIecplPropertyAdapter Members

    void IIecplPropertyAdapter.SetReadOnly(bool readOnly)
    {
      m_IECPLReadOnly = readOnly;
    }


    MultiLanguageString IPropertyAdapterExtend.Caption
    {
      get { return ((IPropertyAdapterExtend)this.m_HostedAdapter).Caption; }
    }


    public string AccessPrefix
    {
      get
      {
        return m_AccessPrefix;
      }
      set
      {
        m_AccessPrefix = value;
      }
    }

    void IPropertyAdapterExtend.FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
    {
      FirePropertyChangedEvent(eventArgs);
    }

    /// <summary>
    /// With no subscribers an empty delegate is invoked, so the call never throws for a missing
    /// handler. Null arguments become VisualizationChangedUpdateArgs.
    /// </summary>
    private void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
    {
      (m_PropertyChanged ?? (delegate { })).Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
    }

    bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
    {
      // Valid only when String.CompareTo returns 0, which uses current-culture rules. A null
      // argument compares greater and so is rejected.
      return this.m_AccessPrefix.CompareTo(accessPrefix) == 0;
    }

    bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
    {
      return ((IPropertyAdapterExtend)this.m_HostedAdapter).ValidateOnCompile(feedbackContext, out message);
    }

    #endregion

    #region IPropertyValidateValue Members

    bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
      System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      return ((IPropertyValidateValue)this.m_HostedAdapter).ValidateValue(inputValue, typeContext, cultureInfo,
        errorInfo);
    }

    #endregion

    /// <summary>
    /// Returns true if the given object is in an edit-state (mod-adapterset is active)
    /// </summary>
    /// <param name="coreObj"></param>
    /// <returns></returns>
    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.IndexOf(System.String)")]
    private static bool IsInLibEditState(ICoreObject coreObj)
    {
      // Null, deleted, TRef and online objects count as not in edit state, which makes ReadOnly
      // return true.
      if ((null == coreObj) || (coreObj.IsDeleted) || (coreObj.IsTRef) || (coreObj.IsOnlineObject()))
      {
        return false;
      }
      var iecplObject = coreObj.GetLinkedObject(SWObjectData.IsInstanceOf);
      IObjectTypeInfo objectTypeInfo;
      if (null == iecplObject || (!LibraryTypeHelper.EnabledCoreObjectType(coreObj, out objectTypeInfo)))
      {
        return false;
      }

      // The property is editable only if a library version object exists and reports IsInWork.
      var libVersionObject = IecplLibraryTypeHelper.GetVersionObjectForCoreObjectInLibrary(iecplObject, true);
      return (null != libVersionObject && (libVersionObject.IsInWork()));
    }

    private static IPropertyAdapter GetLibItemInWorkAdapter(ICoreObject coreObj)
    {
      // Uses the same guards as IsInLibEditState. A null result means no in-work notifications are
      // forwarded for this object.
      if ((null == coreObj) || (coreObj.IsDeleted) || (coreObj.IsTRef) || (coreObj.IsOnlineObject()))
      {
        return null;
      }
      var iecplObject = coreObj.GetLinkedObject(SWObjectData.IsInstanceOf);
      IObjectTypeInfo objectTypeInfo;
      if (null == iecplObject || (!LibraryTypeHelper.EnabledCoreObjectType(coreObj, out objectTypeInfo)))
      {
        return null;
      }
      // Returns null when the object provides no IInstanceObject service.
      return coreObj.AccessService<IInstanceObject>()?.GetAdapter("Siemens.Automation.CommonServices.Library.IsInWork");
    }
  }
}
