using System;
using System.ComponentModel;
using System.Drawing.Design;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model.Blocks;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  #region Property adapter for common PLUS block view properties
  /// <summary>
  /// Read-only adapter that reports the block's cycle time in nanoseconds as Int64. It wraps
  /// another adapter only to pass on its change events; the value itself is always computed here.
  /// </summary>
  internal sealed class PropertyAdapterCycleTime : PropertyAdapterCommon, IPropertyAdapterExtend
  {
    #region Members

    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
    private IPropertyAdapter m_WrappedPropertyAdapter;
    private String m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";
    private NotificationId m_NotificationIdLinkChanged = NotificationId.InvalidId;
    private NotificationId m_NotificationIdValueChanged = NotificationId.InvalidId;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor to create PropertyAdapter object
    /// </summary>
    public PropertyAdapterCycleTime(ICoreObject coreObject)
      : base(coreObject, null, true)
    {
      // Picks the wrapped adapter from the current event link. No handler is registered yet, so
      // the wrapped setter only stores it and subscribes to nothing.
      SetWrappedPropertyAdapter();
    }

    #endregion

    #region Properties
    /// <summary>
    /// Swapping the wrapped adapter moves the subscriptions only while this adapter has listeners,
    /// so an adapter nobody listens to holds no notifications. Listeners are told after every swap.
    /// </summary>
    private IPropertyAdapter WrappedPropertyAdapter
    {
      get { return m_WrappedPropertyAdapter; }
      set
      {
        if (m_WrappedPropertyAdapter != value)
        {
          if (m_WrappedPropertyAdapter != null && m_PropertyChangedEvent != null)
          {
            m_WrappedPropertyAdapter.PropertyChanged -= OnWrappedPropertyChanged;
            UnsubscribeEventAttributeChanged();
          }
          m_WrappedPropertyAdapter = value;

          if (m_WrappedPropertyAdapter != null && m_PropertyChangedEvent != null)
          {
            m_WrappedPropertyAdapter.PropertyChanged += OnWrappedPropertyChanged;
            SubscribeEventAttributeChanged();
          }
          FirePropertyChangedEvent();
        }
      }
    }

    private INotificationService NotificationService
    {
      get
      {
        // Throws rather than returning null, so every subscribe or unsubscribe call fails loudly
        // if the persistence offers no notification service.
        INotificationService notificationService = ((IServiceProvider)CoreObject.Persistence).GetService(typeof(INotificationService)) as INotificationService;
        if (notificationService == null)
        {
          throw new InvalidOperationException("notificationService is null!");
        }
        return notificationService;
      }
    }

    private IPropertyContainer PropertyContainer
    {
      get { return (IPropertyContainer)((IServiceProvider)CoreObject).GetService(typeof(IPropertyContainer)); }
    }
    #endregion

    #region IPropertyAdapter Members

    /// <summary>
    /// Define / Release PropertyChanged event 
    /// </summary>
    public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        if (value != null)
        {
          // Subscriptions are made once, when the first handler arrives. Later handlers reuse
          // them, and the last remove in the remove accessor undoes them.
          if (WrappedPropertyAdapter != null && m_PropertyChangedEvent == null)
          {
            WrappedPropertyAdapter.PropertyChanged += OnWrappedPropertyChanged;
            SubscribeLinkAdded();
            SubscribeEventAttributeChanged();
          }
          // A handler already in the invocation list is not added twice, so repeated adds do not
          // raise duplicate events.
          if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
          {
            this.m_PropertyChangedEvent += value;
          }
        }
      }
      remove
      {
        if (m_PropertyChangedEvent != null)
        {
          m_PropertyChangedEvent -= value;
        }

        // Runs after every remove, including a remove of a handler that was never added. It drops
        // all subscriptions once no handler remains.
        if (WrappedPropertyAdapter != null && m_PropertyChangedEvent == null)
        {
          WrappedPropertyAdapter.PropertyChanged -= OnWrappedPropertyChanged;
          UnsubscribeLinkAdded();
          UnsubscribeEventAttributeChanged();
        }
      }
    }

    /// <summary>
    /// Set property value without fire property changed event
    /// </summary>
    /// <param name="value">property value</param>
    public void SetValueWithoutCommand(Object value)
    {
      // The value is derived from the event or from the isochronous property, so it cannot be set
      // directly.
      throw new InvalidOperationException("Setting the PropertyValue for " + PropertyName + " is not supported");
    }

    /// <summary>
    /// Indicate whether the block attribute property in property view is readonly
    /// </summary>
    /// <returns>readonly</returns>
    public bool ReadOnly
    {
      get { return AttributeReadOnly; }
    }

    /// <summary>
    /// The type editor of block attirbute property in property view
    /// </summary>
    /// <returns>type editor</returns>
    public Object TypeEditor
    {
      get { return TypeDescriptor.GetEditor(PropertyType, typeof(UITypeEditor)); }
    }

    /// <summary>
    /// Gets or sets the value of the property
    /// </summary>
    /// <returns>the property value</returns>
    public Object PropertyValue
    {
      // Uses the cyclic event's time when exactly one cyclic interrupt event is linked. Otherwise
      // it falls back to the isochronous application cycle, scaled by 1,000,000 (for example 2.5f
      // gives 2,500,000). The value is 0 when neither source applies or the value is not positive.
      get 
      {
        Int64 propVal = 0;
        ICoreObject ob = TryGetCyclicEvent();
        if (ob != null)
        {
          propVal = (Int64)OBEventUtilities.GetCyclicTime(ob, TimeUnit.Nanoseconds);
        }
        else
        {
          IPropertyAdapter pA = PropertyContainer["PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle"];
          var objVal = (pA == null) ? null : pA.PropertyValue;
          // Only a Single value is accepted; any other type or null leaves the result at 0.
          if (objVal is Single)
          {
            float val = (float)objVal;
            if (val > 0)
            {
              propVal = Convert.ToInt64(((float)val) * 1000000);
            }
          }
        }
        return propVal;
      }

      set
      {
        throw new InvalidOperationException("Setting the PropertyValue for " + PropertyName + " is not supported");
      }
    }
    /// <summary>
    /// Gets a convertter, used to convert the block attribute property into its
    /// String representation in the property view in a pure textual representation
    /// </summary>
    /// <returns>the used type converter</returns>
    public TypeConverter TypeConverter
    {
      get { return TypeDescriptor.GetConverter(PropertyType); }
    }
    /// <summary>
    /// Gets the property owner
    /// </summary>
    public Object PropertyOwner
    {
      get { return CoreObject; }
    }
    /// <summary>
    /// Gets the property type of block attribute property.
    /// </summary>
    public Type PropertyType
    {
      get
      {
        return typeof(Int64);
      }
    }
    /// <summary>
    /// Move the related property to the specific category in property view.
    /// </summary>
    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets the name of the block attribute property
    /// </summary>
    public String PropertyName
    {
      get
      {
        return "OBCycleTimeInNs";
      }
    }

    /// <summary>
    /// Indicates whether this property can be edited.
    /// </summary>
    public bool Enable
    {
      get 
      {
        // Know-how protected and system blocks are never editable, whatever the instance read-only
        // state.
        if (IECPLObject.IsKnowHowProtected || IECPLObject.IsSystem)
        {
          return false;
        }
        return !InstanceReadOnly; 
      }
    }
    #endregion

    #region IServiceProvider Members

    /// <summary>
    /// returns an object that provides support for field list editors
    /// </summary>
    /// <param name="serviceType">the data type of service object</param>
    /// <returns>An object that is a service provider</returns>
    public Object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      return null;
    }

    #endregion

    #region IPropertyAdapterExtend Members

    /// <summary>
    /// Gets the caption of the property adapter.
    /// </summary>
    public MultiLanguageString Caption
    {
      get { return (MultiLanguageString)new MultiLanguageString("PropertyAttribute " + PropertyName, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService").ToString(); }
    }
    /// <summary>
    /// Gets or sets the access prefix of the property adapter.
    /// </summary>
    public String AccessPrefix
    {
      get { return m_AccessPrefix; }
      set { m_AccessPrefix = value; }
    }
    /// <summary>
    /// Call this method if you want to manually fire the UI the notification that the property has changed
    /// </summary>
    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      if (m_PropertyChangedEvent != null)
      {
        m_PropertyChangedEvent(this, eventArgs ?? VisualizationChangedUpdateArgs);
      }
    }
    /// <summary>
    /// Indicate whether the property adapter is valid for connection or not
    /// </summary>
    /// <param name="accessPrefix">Access prefix of the property adapter</param>
    public bool IsAccessValid(string accessPrefix)
    {
      return true;
    }
    /// <summary>
    /// Validate the block attribute property when cilck OK button on block properties dialog
    /// </summary>
    /// <param name="feedbackContext">an interface which provides functions about error feed back server </param>
    /// <param name="message">error message</param>
    /// <returns>true/false</returns>
    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
    {
      message = null;
      return true;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns an event only when exactly one cyclic interrupt event is linked. Zero or several
    /// events both count as none.
    /// </summary>
    private ICoreObject TryGetCyclicEvent()
    {
      IIECPLObject ob = this.IECPLObject;
      if (ob != null)
      {
        IOBEventManager ev = InternalUtilities.GetLanguageService<IOBEventManager>(ob);
        if (ev != null)
        {
          ICoreObject[] obs = ev.GetEvents(CoreObject, Siemens.Welrator.Lang.Model.Blocks.CyclicInterruptEventData.FullName);
          if (obs != null && obs.Length == 1)
          {
            return obs[0];
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Whichever adapter drives the value is the one whose change events must reach the UI, so the
    /// wrapped adapter follows the value source.
    /// </summary>
    private void SetWrappedPropertyAdapter()
    {
      if (TryGetCyclicEvent() != null)
      {
        WrappedPropertyAdapter = PropertyContainer["PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTime"];
      }
      else
      {
        WrappedPropertyAdapter = PropertyContainer["PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle"];
      }
    }

    /// <summary>
    /// Unlike TryGetCyclicEvent this takes any single linked event, whatever its type.
    /// </summary>
    private ICoreObject GetEventObject()
    {
      ICoreObject eventObj = null;
      IOBEventManager ev = InternalUtilities.GetLanguageService<IOBEventManager>(this.IECPLObject);
      if (ev != null)
      {
        ICoreObjectCollection evs = ev.GetEvents(CoreObject);
        if (evs != null && evs.Count == 1)
        {
          eventObj = evs[0];
        }
      }
      return eventObj;
    }
    #region Notification handling

    /// <summary>
    /// Link changes on the block can add or remove the handled event, so the value source must be
    /// re-evaluated.
    /// </summary>
    private void SubscribeLinkAdded()
    {
      m_NotificationIdLinkChanged = NotificationService.SubscribeNotification(NotificationType.ModelChanged, ModelChangeTypes.LinkModified, CoreObject, new ModelChangedNotificationHandler(this.OnLinkAdded));
    }

    private void SubscribeEventAttributeChanged()
    {
      ICoreObject eventObj = GetEventObject();
      if (eventObj != null)
      {
        // The subscription id is kept so the unsubscribe call and the change handler can refer to
        // this exact subscription.
        m_NotificationIdValueChanged = NotificationService.SubscribeNotification(NotificationType.ModelChanged, ModelChangeTypes.AttributeModified, eventObj, new ModelChangedNotificationHandler(this.OnAttibuteChanged));
      }
    }

    private void UnsubscribeLinkAdded()
    {
      // InvalidId marks "not subscribed", which makes a double unsubscribe harmless.
      if (m_NotificationIdLinkChanged != NotificationId.InvalidId)
      {
        NotificationService.UnsubscribeNotification(m_NotificationIdLinkChanged);
        m_NotificationIdLinkChanged = NotificationId.InvalidId;
      }
    }

    private void UnsubscribeEventAttributeChanged()
    {
      if (m_NotificationIdValueChanged != NotificationId.InvalidId)
      {
        NotificationService.UnsubscribeNotification(m_NotificationIdValueChanged);
        m_NotificationIdValueChanged = NotificationId.InvalidId;
      }
    }

    private void OnWrappedPropertyChanged(object sender, PropertyAdapterUpdateEventArgs args)
    {
      FirePropertyChangedEvent();
    }


    /// <summary>
    /// Reacts only to changes of the handled-event relation; other link modifications are ignored.
    /// </summary>
    private void OnLinkAdded(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      foreach (ObjectId changedObject in modelChanges.GetChangedObjects(m_NotificationIdLinkChanged))
      {
        IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObject);

        foreach (ILinkChange linkChange in objectChanges.GetChangedLinks())
        {
          if (linkChange.Relation.Id == ControllerEventHandlerData.HandledEvent)
          {
            // Can swap the wrapped adapter and with it the attribute subscription, which is then
            // bound to the event now linked.
            SetWrappedPropertyAdapter();
          }
        }
      }
    }

    private void OnAttibuteChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      // Fires once for each changed object reported for this subscription.
      foreach (ObjectId changedObject in modelChanges.GetChangedObjects(m_NotificationIdValueChanged))
      {
        FirePropertyChangedEvent();
      }
    }
    #endregion

    #endregion
  }
  #endregion
}
