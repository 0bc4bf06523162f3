/*
 * Adapts a block's AutoNumber flag to an integer property in the same command group as the block
 * properties, where 2 stands for AutoNumber true and 1 for false. Reads convert the flag through
 * ConvertFrom. Writes go through the working context's command processor after ConvertTo turns the
 * number back into a boolean. ReadOnly and Enable gather the conditions under which the value may
 * be changed. The first PropertyChanged subscriber starts two notification subscriptions: one for
 * attribute and id changes on the IIECPLObject, and one for code elements moving across software
 * units. The last subscriber to leave ends both, and both re-raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal sealed class PropertyAdapterRenumbering : PropertyAdapterCommonBase, IIecplPropertyAdapter, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue
  {
    #region Fields

    private readonly String m_AttributeName;
    private readonly ICoreObject m_CoreObject; 
    /// <summary>
    /// Set by the constructor and SetReadOnly; it feeds both ReadOnly and Enable.
    /// </summary>
    private Boolean m_ReadOnly;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
    private String m_AccessPrefix;
    /// <summary>
    /// -1 means not subscribed; any other value is the id returned by SubscribeForObject.
    /// </summary>
    private int m_SubscriptionId_AttributeChanged_UpdateBL = -1;
    /// <summary>
    /// Null while not subscribed; disposing it ends the subscription.
    /// </summary>
    private IDisposable m_Subscription_CodeElementMoveAcrossUnits_Write;
    #endregion

    #region Constructor(s)

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="coreObject">ICoreObject</param>
    /// <param name="attributeName"></param>
    public PropertyAdapterRenumbering(ICoreObject coreObject, String attributeName, Boolean readOnly)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }
      if ((attributeName == null))
      {
        throw new ArgumentNullException("attributeName");
      }
      m_CoreObject = coreObject;
      m_AttributeName = attributeName;
      m_ReadOnly = readOnly;
      m_AccessPrefix = "PlcLanguages.BlockLogic.Block"; // Same cmd-group as block-properties
    }

    #endregion Constructor(s)

    #region Public members


    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        // Checked before adding, so the subscriptions start only for the first handler. If the
        // core object has no IIECPLObject, this throws InvalidOperationException before the
        // handler is added.
        if (m_PropertyChangedEvent == null)
        {
          IIECPLObject iecplObject = this.GetIecplObjectOrThrow();
          this.SubscribeTo_AttributeChanged_UpdateBL(iecplObject);
          this.SubscribeTo_CodeElementMoveAcrossUnits_Write();
        }

        m_PropertyChangedEvent += value;
      }
      remove
      {
        m_PropertyChangedEvent -= value;

        // Once the last handler is gone, both subscriptions are released; a later first handler
        // starts them again.
        if (m_PropertyChangedEvent == null)
        {
          this.UnsubscribeFrom_AttributeChanged_UpdateBL();
          this.UnsubscribeFrom_CodeElementMoveAcrossUnits_Write();
        }
      }
    }

    public void SetValueWithoutCommand(Object value)
    {
      IIECPLObject iecplObject;
      // Nothing is written when the core object has no IIECPLObject.
      if (!TryGetIecplObject(out iecplObject))
      {
        return;
      }
      ((IPropertyDirectAccess)iecplObject).SetValueWithoutCommand(m_AttributeName, value);

      // After the direct write, change events are raised on the UINumber and Numbering adapters of
      // the same container, so their listeners see the new value.
      IPropertyContainer propertyContainer = (IPropertyContainer)((IServiceProvider)m_CoreObject).GetService(typeof(IPropertyContainer));
      IPropertyAdapterExtend uiNumberPropertyAdapter = (IPropertyAdapterExtend)propertyContainer["PlcLanguages.BlockLogic.Block.UINumber"];
      uiNumberPropertyAdapter.FirePropertyChangedEvent();

      IPropertyAdapterExtend numberingControlPropertyAdapter = (IPropertyAdapterExtend)propertyContainer["PlcLanguages.BlockLogic.Block.Numbering"];
      numberingControlPropertyAdapter.FirePropertyChangedEvent();
    }

    #endregion Public members

    #region private members

    private IWorkingContext WorkingContext
    {
      get
      {
        return m_CoreObject.GetWorkingContext();
      }
    }

    private INotificationServiceIecplObjects m_IecplNotificationService;
    private INotificationServiceIecplObjects IecplNotificationService
    {
      get
      {
        // Resolved lazily and cached once found. A null result is not cached, so a missing service
        // is looked up again on each access.
        return m_IecplNotificationService
          ?? (m_IecplNotificationService = (this.WorkingContext == null)
                ? null
                : this.WorkingContext.GetCommonService<INotificationServiceIecplObjects>());
      }
    }
    #endregion private members

    #region IPropertyAdapter Members

    public Boolean ReadOnly
    {
      get
      {
        IIECPLObject iecplObj;
        if (!TryGetIecplObject(out iecplObj))
        {
          // Without an IIECPLObject the property is read-only.
          return true;
        }
        Boolean result = (m_ReadOnly | (!((IBlock)iecplObj).ArePropertiesModifyable));
        if (!result)
        {
          // Even when neither the flag nor the block forbids changes, a read-only context or an
          // EnvironmentType of Plus or S7400 makes the property read-only.
          ICoreContext coreContext = m_CoreObject.Context;
          if (coreContext.IsReadOnly)
          {
            return true;
          }
          if ((coreContext.EnvironmentType == EnvironmentType.Plus)
            || (coreContext.EnvironmentType == EnvironmentType.S7400))
          {
            return true;
          }
        }
        return result;
      }
    }

    public Object TypeEditor
    {
      get
      {
        return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));
      }
    }

    private Siemens.Welrator.Safety.Interfaces.IClassifier FailSafeClassifier
    {
      get
      {
        var service = this.WorkingContext.GetCommonService<IClassifier>();
        return service;
      }
    }

    public Object PropertyValue
    {
      get
      {
        IIECPLObject iecplObj;
        if (!TryGetIecplObject(out iecplObj) || !IsSupported(iecplObj))
        {
          // Unavailable or unsupported objects show the placeholder "---" instead of a number.
          return "---";
        }
        // ConvertFrom maps AutoNumber true to 2 and false to 1.
        return this.ConvertFrom(iecplObj.AutoNumber);
      }
      set
      {
        ICommandProcessor commandProcessor = (this.WorkingContext == null)
          ? null
          : this.WorkingContext.GetCommonService<ICommandProcessor>();
        if (commandProcessor == null)
        {
          return;
        }
        // The incoming number is first converted to a boolean, so 2 becomes true and any other
        // number false. Without a working context or command processor, the write is dropped.
        commandProcessor.ExecuteSetPropertyCommand(this, ConvertTo(value, typeof(Boolean)), null);
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(PropertyType);
      }
    }

    public Object PropertyOwner
    {
      get
      {
        return m_CoreObject;
      }
    }


    public Type PropertyType
    {
      get
      {
        return typeof(int);
      }
    }

    public Boolean Browsable
    {
      get
      {
        return true;
      }
    }

    public String PropertyName
    {
      get
      {
        return m_AttributeName;
      }
    }

    public Boolean Enable
    {
      get
      {
        IIECPLObject iecplObj;
        if (!TryGetIecplObject(out iecplObj))
        {
          return false;
        }
        // Checks run in order and the first failing one disables the property; only when all pass
        // does m_ReadOnly decide.
        if (iecplObj.Kind == BlockKind.PeripheralI)
        {
          return false;
        }
        ISwUnitCodeElement cur = iecplObj.UnitCodeElement;
        // A non-OB block is disabled when it belongs to a unit other than the default unit. A
        // block with no unit code element, or one in the default unit, passes, and OBs skip this
        // check.
        if (iecplObj.Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB
          && !(cur == null || (cur != null && cur.Unit.IsDefaultUnit)))
        {
          return false;
        }
        if (iecplObj.IsKnowHowProtected)
        {
          // A know-how protected block stays enabled only if it is data block data with ReadWrite
          // protection, or if its current protection state is unlocked.
          if (!((m_CoreObject.GetCoreAttributes().Protection == ProtectionMode.ReadWrite)
            && (m_CoreObject.IsDataBlockData())))
          {
            if (!((IIecplObjectProtection)(((IBlockInternal)iecplObj).CurrentProtectionState)).IsUnlocked)
            {
              return false;
            }
          }
        }
        if (PropertyAdapterCommon.IsOnlineViewActive(m_CoreObject))
        {
          return false;
        }
        if (iecplObj.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
        {
          // OBs can be changed here only when the object's PLC reports IsPlusPLC.
          if (!iecplObj.PLC.IsPlusPLC)
          {
            return false;
          }
          IOBTypeInternal OBType = iecplObj.GetOBType();
          // An OB type with a single number range whose minimum equals its maximum, for example
          // 1..1, allows exactly one number, so the property is disabled.
          if ((OBType != null) && (OBType.Numbers.Count == 1) && (OBType.Numbers[0].minimum == OBType.Numbers[0].maximum))
          {
            return false;
          }
        }

        // A classifier result of NotApplicable for IsBlockNumberReadOnly disables the property.
        // The classifier is fetched from the working context again for each of the two reads on
        // this line.
        if ((this.FailSafeClassifier != null) && (this.FailSafeClassifier.HasDomainProperty(m_CoreObject, "IsBlockNumberReadOnly") == ClassifierResult.NotApplicable))
        {
          return false;         
        }
        return !m_ReadOnly;
      }
    }

    public new Object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    #endregion

    #region IPropertyAdapterExtend members

    public void SetReadOnly(Boolean readOnly)
    {
      // The event fires only on an actual change, and only while someone is subscribed.
      if (m_ReadOnly != readOnly)
      {
        m_ReadOnly = readOnly;
        if (m_PropertyChangedEvent != null)
        {
          FirePropertyChangedEvent();
        }
      }
    }


    public MultiLanguageString Caption
    {
      get
      {
        return new MultiLanguageString(String.Empty);
      }
    }

    public String AccessPrefix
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

    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      if (m_PropertyChangedEvent != null)
      {
        m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
      }
    }

    public Boolean IsAccessValid(String accessPrefix)
    {
      // Every access prefix is accepted; the stored AccessPrefix is not compared here.
      return true;
    }

    public Boolean ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
    {
      message = null;
      return true;
    }

    #endregion IPropertyAdapterExtend members

    #region IPropertyValidateValue members

    public Boolean ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
                                        IErrorInfo errorInfo)
    {
      // Every input is accepted.
      return true;
    }

    #endregion IPropertyValidateValue members

    #region TypeConverter

    public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return true;
    }

    public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return true;
    }

    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
                                           object value, Type destinationType)
    {
      // Convert.ToInt32 accepts numbers and numeric strings, so 2 gives true and any other number,
      // such as 1, gives false. Input that cannot be converted throws.
      if (Convert.ToInt32(value) == 2)
      {
        return true;
      }
      return false;
    }

    public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // True gives 2 and false gives 1, the inverse of ConvertTo for those two numbers.
      if (Convert.ToBoolean(value))
      {
        return 2;
      }
      return 1;
    }

    #endregion TypeConverter

    #region Notification registration

    // NOTE: ICoreObject has no NotificationProvider-implementation like
    //       BusinessLogicObject. The BusinessLogicObject will be retrieved 
    //       while registering for Notifications!

    // NOTE: Do not handle NotificationType.Request because we are not 
    //       allowed to refuse a write-operation. If we refuse a
    //       write-operation the execution of the command terminates 
    //       immediately after the notification request. --> side effects

    private Boolean TryGetIecplObject(out IIECPLObject iecplObject)
    {
      // Looked up on every call; this class keeps no cached IIECPLObject.
      iecplObject = IecplUtilities.GetIECPLObject(m_CoreObject);
      return (iecplObject != null);
    }

    private IIECPLObject GetIecplObjectOrThrow()
    {
      IIECPLObject iecplObject;
      if (!TryGetIecplObject(out iecplObject))
      {
        throw new InvalidOperationException("Can't get IecplObject for CoreObject");
      }
      return iecplObject;
    }

    private void SubscribeTo_AttributeChanged_UpdateBL(IIECPLObject iecplObject)
    {
      // The -1 check keeps a repeated call from subscribing twice. Without a notification service
      // nothing is subscribed and the id stays -1.
      if (m_SubscriptionId_AttributeChanged_UpdateBL == -1)
      {
        INotificationServiceIecplObjects notificationService = this.IecplNotificationService;
        if (notificationService != null)
        {
          // Subscribes at the UpdateBL stage for attribute and id changes of this one object, with
          // Handle_AttributeChanged_UpdateBL as the handler.
          m_SubscriptionId_AttributeChanged_UpdateBL = notificationService.SubscribeForObject(
            notificationType: NotificationType.UpdateBL,
            changesOfInterest: IecplObjectChangeTypes.Attributes | IecplObjectChangeTypes.IdChanged,
            iecplObject: iecplObject,
            notificationHandler: this.Handle_AttributeChanged_UpdateBL);
        }
      }
    }

    private void UnsubscribeFrom_AttributeChanged_UpdateBL()
    {
      if (m_SubscriptionId_AttributeChanged_UpdateBL != -1)
      {
        INotificationServiceIecplObjects notificationService = this.IecplNotificationService;
        if (notificationService != null)
        {
          // The id is reset only after a successful unsubscribe, so the old id is kept while the
          // service is unavailable.
          notificationService.UnsubscribeNotification(m_SubscriptionId_AttributeChanged_UpdateBL);
          m_SubscriptionId_AttributeChanged_UpdateBL = -1;
        }
      }
    }

    private void Handle_AttributeChanged_UpdateBL(NotificationType notificationType,
      IecplObjectChangeTypes iecplObjectChangeTypes,
      IIecplObjectChanges iecplObjectChanges)
    {
      // Ignores notifications that carry neither change type.
      if ((iecplObjectChangeTypes & (IecplObjectChangeTypes.IdChanged | IecplObjectChangeTypes.Attributes)) == 0)
      {
        return;
      }
      IIECPLObject iecplObject;
      if (!TryGetIecplObject(out iecplObject))
      {
        return;
      }
      var attributeChanges = iecplObjectChanges.GetChangedAttributes(iecplObject);
      if (attributeChanges == null)
      {
        return;
      }
      foreach (var attributeChange in attributeChanges)
      {
        // Only a change to AutoNumber raises PropertyChanged, once for each matching entry in the
        // change list.
        if (attributeChange.AttributeName == "AutoNumber")
        {
          FirePropertyChangedEvent();
        }
      }
    }

    #endregion Notification registration

    #region Get Notification: CodeElementMoveAcrossUnits

    private void SubscribeTo_CodeElementMoveAcrossUnits_Write()
    {
      if (m_Subscription_CodeElementMoveAcrossUnits_Write != null)
      {
        return;
      }
      // Without a unit manager no subscription is made. The field stays null, so a later first
      // subscriber tries again.
      ISplSwUnitManager splSwUnitManager = (ISplSwUnitManager)(this.m_CoreObject.GetTargetInfo().UnitManager);
      if (splSwUnitManager == null)
      {
        return;
      }
      // Listens at the Write stage for code elements moving across units, because the unit check
      // in Enable depends on which unit holds the block.
      m_Subscription_CodeElementMoveAcrossUnits_Write = splSwUnitManager.NotificationProvider.Subscribe(
        notificationType: NotificationType.Write,
        changesOfInterest: SplSwUnitChangeType.CodeElementMoveAcrossUnits,
        notificationHandler: this.Handle_CodeElementMoveAcrossUnits_Write);
    }

    private void UnsubscribeFrom_CodeElementMoveAcrossUnits_Write()
    {
      // Does nothing when not subscribed; clearing the field lets the next subscribe call go
      // ahead.
      m_Subscription_CodeElementMoveAcrossUnits_Write?.Dispose();
      m_Subscription_CodeElementMoveAcrossUnits_Write = null;
    }

    private void Handle_CodeElementMoveAcrossUnits_Write(SplSwUnitEventArgs obj)
    {
      // The event args are ignored. Any move re-raises PropertyChanged with the default args, so
      // listeners can re-evaluate Enable.
      this.FirePropertyChangedEvent();
    }

    #endregion Get Notification: CodeElementMoveAcrossUnits
  }
}
