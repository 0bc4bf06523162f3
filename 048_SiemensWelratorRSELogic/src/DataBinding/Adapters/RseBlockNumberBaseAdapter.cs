using System;
using System.Collections.Generic;

using Siemens.Welrator.RSE.Interfaces;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Automation.Basics.Logging;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using ModelChangeTypes = Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes;
using ModelChangedNotificationHandler = Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler;
using INotificationService = Siemens.Automation.ObjectFrame.Notification.INotificationService;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;
using TypeId = Siemens.Automation.ObjectFrame.Meta.TypeId;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Base class for the block numbers of all of the available adapters represented by type int.
    /// </summary>
    public abstract class RseBlockNumberBaseAdapter : SettingsPropertyAdapterBase
    {
        #region Member

        private IRSECoreObject m_PlcCoreObject;
        private IRseBlockService m_RseBlockService;

        private NotificationId m_NotificationId;
        private ICookie m_Cookie;

        private IRSEIecplFacade m_RseIecplFacade;
        #endregion Member

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RseBlockNumberBaseAdapter"/> class, 
        /// </summary>
        /// <param name="rseIecplFacade">
        /// Instance of IRSEIecplFacade
        /// </param>
        /// <param name="plcCoreObject">
        /// Instance of PLC
        /// </param>
        /// <param name="container"> 
        /// A property container
        /// </param>
        /// <param name="serviceProvider">
        /// A service provider.
        /// </param>
        internal RseBlockNumberBaseAdapter(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject,
                                IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // the PLC core object
            m_PlcCoreObject = plcCoreObject;

            // the rse block service
            m_RseBlockService = (IRseBlockService)serviceProvider.GetService(typeof(IRseBlockService));

            m_Cookie = null;

            m_NotificationId = NotificationId.InvalidId;

            m_RseIecplFacade = rseIecplFacade;
        }

        #endregion Constructor

        #region IPropertyAdapter Members
        /// <summary>
        /// This method sets the supplied value without any command. This means: you can't undo the action later on.
        /// </summary>
        /// <param name="value">The new value</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Only an InvalidCastException from the unboxing is caught, so a non-int value leaves
            // the setting unchanged; an exception thrown by the derived InteralSetValue still
            // propagates.
            try
            {
                InteralSetValue((int)value);
            }
            catch (InvalidCastException)
            {
                // In this case, we have a type mismatch. Unfortunately, this does not activate
                // the standard exception handling. Ignore and leave the values as they are.
            }
        }

        /// <summary>
        /// Returns the current property value.
        /// </summary>
        /// <returns>The property value</returns>
        protected override object InternPropertyValue()
        {
            return InternalGetValue();
        }

        /// <summary>
        /// This method validates the given value based on the business logic. 
        /// </summary>
        /// <param name="inputValue">The input value to be checked.</param>
        /// <param name="errorInfo">The <see cref="IErrorInfo"/> on error.</param>
        /// <returns><c>true</c> if validation successful, otherwise <c>false</c></returns>        
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            bool validated = false;

            if (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo))
            {
                ErrorInfo newErrorInfo;

                int blockNumber = (int)TypeConverter.ConvertFrom(inputValue);
                 
                // The block service decides validity using the block class and DB type supplied by
                // the derived adapter, so the same number can be accepted for one adapter and
                // rejected for another.
                validated = m_RseBlockService.ValidateBlockNumber(m_RseIecplFacade, SettingsProxy,
                                                                   m_PlcCoreObject, blockNumber,
                                                                   RseBlockClassType, DbType, out newErrorInfo);
                // The service's error info is copied into the caller's object even when validation
                // succeeds, so the caller always sees the service's latest verdict.
                newErrorInfo.CopyTo(errorInfo);
            }

            return validated;
        }

        /// <summary>
        /// The type of the property
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof(int); }
        }

        /// <summary>
        /// The name type converter of the property. 
        /// </summary>
        public override System.ComponentModel.TypeConverter TypeConverter
        {
            // A new converter is returned on every access, so ValidateValue converts with a
            // different instance than the one it checked convertibility with; the converter must
            // hold no state.
            get { return new RSEInt32Converter(); }
        }

        #endregion IPropertyAdapter Members

        #region Register and Unregister events

        private void RegisterForNotificationBlockChangedEvents(RseBlockClassType rseBlockClassType)
        {
            INotificationService notificationService = this.GetNotificationService();
            if (notificationService != null)
            {
                // Only one subscription id is stored; registering twice without unregistering
                // would overwrite the first id and leave that subscription active.
                this.m_NotificationId = notificationService.SubscribeNotification(NotificationType.ChangeType, (ModelChangeTypes.New | 
                                                                                                                ModelChangeTypes.Delete | 
                                                                                                                ModelChangeTypes.DataChanged),
                                                                                                                 GetTypeId(rseBlockClassType),
                                                    (  NotificationType notificationType,
                                                        ModelChangeTypes modelChangeTypes,
                                                        Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges) =>
                                                       {
                                                           // New and Delete are subscribed to but ignored here;
                                                           // only a pure DataChanged notification refreshes the
                                                           // value, so a combined flag value does not trigger a
                                                           // refresh.
                                                           if (modelChangeTypes == ModelChangeTypes.DataChanged)
                                                           {
                                                               this.OnValueChanged();
                                                           }
                                                       }

                                                   );                
            }
        }

        private static TypeId GetTypeId(RseBlockClassType rseBlockClassType)
        {
            // Block classes without a mapping keep TypeId.InvalidId and are still passed to
            // SubscribeNotification.
            TypeId typeId = TypeId.InvalidId;
            switch (rseBlockClassType)
            {
                case RseBlockClassType.Fc:
                    typeId = TypeId.WELRATOR_S7_Fanout;
                    break;
                case RseBlockClassType.Db:
                    typeId = TypeId.WELRATOR_S7_Datablock;
                    break;
                // Fb maps to the same type id as Db, so FB adapters are notified of data block
                // changes.
                case RseBlockClassType.Fb:
                    typeId = TypeId.WELRATOR_S7_Datablock;
                    break;
                case RseBlockClassType.ArrayDb:
                case RseBlockClassType.Dbx:
                case RseBlockClassType.GlobalDB:
                case RseBlockClassType.GlobalDBx:
                case RseBlockClassType.Version:                   
                    break;
            }
            return typeId;
        }

        private Automation.ObjectFrame.Notification.INotificationService GetNotificationService()
        {
            INotificationService notificationService = null;
            // Without a PLC core object no notification service exists, and both registration and
            // unregistration quietly do nothing.
            if (this.m_PlcCoreObject != null)
            {
                notificationService = this.m_PlcCoreObject.GetNotificationService();
            }

            return notificationService;
        }

        /// <summary>
        /// Unregisters the events that where registered for the change block events.
        /// </summary>
        protected void UnRegisterForNotificationBlockChangedEvents()
        {
            if (m_NotificationId != NotificationId.InvalidId)
            {
                INotificationService notificationService = this.GetNotificationService();
                // The id is cleared only after a successful unsubscribe; if the service is
                // unavailable the id is kept so a later call can retry.
                if (notificationService != null)
                {
                    notificationService.UnsubscribeNotification(this.m_NotificationId);
                    m_NotificationId = NotificationId.InvalidId;
                }
            }            
        }

        private void BlockChangedEventHandler(object sender, EventArgs args)
        {
             OnValueChanged();             
        }
        /// <summary>
        /// Registers the events for the change of the "desired" fb name.
        /// </summary>
        protected void RegisterForBlockChangedEvents(RseBlockClassType rseBlockClassType)
        {
            if (m_RseBlockService != null && m_PlcCoreObject != null)
            {
                // Registration with the block service is skipped when either the service or the
                // PLC object is missing, but the notification subscription below is still
                // attempted.
                m_Cookie = m_RseBlockService.RegisterForBlockChangedEvents(m_PlcCoreObject, BlockChangedEventHandler, rseBlockClassType);
            }    

            this.RegisterForNotificationBlockChangedEvents(rseBlockClassType);
        }


        /// <summary>
        /// Unregisters the events that where registered for the change 'desired fb block name'.
        /// </summary>
        protected void UnregisterForBlockChangedEvents()
        {
            if (m_RseBlockService != null && m_Cookie != null)
            {
                // The cookie is not reset after unregistering, so a second call unregisters the
                // same cookie again.
                m_RseBlockService.UnRegisterFromBlockChangedEvents(m_Cookie);
            }  
            this.UnRegisterForNotificationBlockChangedEvents();
        }

        /// <summary>
        /// Registers for SettingsProxy events.
        /// </summary>
        /// <param name="settingsProxyHandler">The SettingsProxy change event that will be registered.</param>
        protected void RegisterEventsBlockNumber(SettingsProxyHandler settingsProxyHandler)
        {
            // Each value must have a matching case in UnregisterEventsBlockNumber; an event added
            // only here would keep the adapter subscribed after unregistering.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    SettingsProxy.DiagnosticStatusDBNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    SettingsProxy.DBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    SettingsProxy.FCBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    SettingsProxy.GlobalDBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    SettingsProxy.PBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    SettingsProxy.PNBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    SettingsProxy.UserDBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    SettingsProxy.UserFBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    SettingsProxy.FBBlockNumberChanged += BlockNumberChangedHandler;
                    break;
                default:
                    // Any handler value other than the block number events listed here is a
                    // programming error and throws.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unregister for SettingsProxy events.
        /// </summary>
        /// <param name="settingsProxyHandler">The SettingsProxy change event that will be unregistered.</param>
        protected void UnregisterEventsBlockNumber(SettingsProxyHandler settingsProxyHandler)
        {
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    SettingsProxy.DiagnosticStatusDBNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    SettingsProxy.DBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    SettingsProxy.FCBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    SettingsProxy.GlobalDBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    SettingsProxy.PBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    SettingsProxy.PNBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    SettingsProxy.UserDBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    SettingsProxy.UserFBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    SettingsProxy.FBBlockNumberChanged -= BlockNumberChangedHandler;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Method that handles a block name change. Thus invoking <see cref="PropertyAdapterBase.OnValueChanged"/>.
        /// </summary>
        /// <param name="sender">The sender of the event (<see cref="RseBlockNumberBaseAdapter.BlockNumberChangedHandler"/>)</param>
        /// <param name="e">The event argument of the event (<see cref="RseBlockNumberBaseAdapter.BlockNumberChangedHandler"/>)</param>
        private void BlockNumberChangedHandler(object sender, RseSettingChangedEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender", "sender is null");
            }
            if (e == null)
            {
                throw new ArgumentNullException("e", "e is null");
            }
            if (e.ObjectChangedEventArgs == null)
            {
                throw new ArgumentNullException("e", "e.ObjectChangedEventArgs is null");
            }

            // Changes created during an undo do not raise a value change here, unlike the FB
            // number handler below, which refreshes unconditionally.
            if (!e.ObjectChangedEventArgs.CreatedDuringUndo)
            {
                OnValueChanged();
            }
        }
      #endregion Register and Unregister events

        #region Register and Unregister events for FB Block Number

        /// <summary>
        /// Registers the events for the change of the "FBNumberChanged" event of the <see cref="IRSESettings"/> interface.
        /// </summary>
        protected void RegisterEventFBBlockNumber()
        {
            // FB and user FB number changes share one handler that skips the null checks and undo
            // filter of BlockNumberChangedHandler.
            SettingsProxy.FBBlockNumberChanged += new EventHandler<RseSettingChangedEventArgs>(FBNumberChangedHandler);
        }

        /// <summary>
        /// Unregisters the events that where registered for the change of the "FBNumberChanged" event of the <see cref="IRSESettings"/> interface.
        /// </summary>
        protected void UnregisterEventFBBlockNumber()
        {
            SettingsProxy.FBBlockNumberChanged -= FBNumberChangedHandler;
        }
        /// <summary>
        /// Registers the events for the change of the "UserFBNumberChanged" event of the <see cref="IRSESettings"/> interface.
        /// </summary>
        protected void RegisterEventUserFBBlockNumber()
        {
            SettingsProxy.UserFBBlockNumberChanged += FBNumberChangedHandler;
        }

        /// <summary>
        /// Unregisters the events that where registered for the change of the "UserFBNumberChanged" event of the <see cref="IRSESettings"/> interface.
        /// </summary>
        protected void UnregisterEventUserFBBlockNumber()
        {
            SettingsProxy.UserFBBlockNumberChanged -= FBNumberChangedHandler;
        }

        /// <summary>
        /// Method that handles the "FBNumberChanged" event.
        /// </summary>
        /// <param name="sender">The sender of the event (<see cref="RseBlockNumberBaseAdapter.BlockNumberChangedHandler"/>)</param>
        /// <param name="e">The event argument of the event (<see cref="RseBlockNumberBaseAdapter.BlockNumberChangedHandler"/>)</param>
        private void FBNumberChangedHandler(object sender, RseSettingChangedEventArgs e)
        {
            OnValueChanged();
        }

        #endregion Register and Unregister events for FB Block Number


        #region Helper methods
        /// <summary>
        /// Parses the input string to an integer
        /// </summary>
        /// <param name="inputValue">The input value to be parsed.</param>
        /// <param name="blockNumber">The resulting block number on successful parsing</param>
        /// <param name="newErrorInfo">The error info that gets generated in case of an parsing error.</param>
        /// <returns><c>true</c> if parsing succeeded, otherwise <c>false</c>.</returns>
        protected static bool ParseBlockNumber(string inputValue, out int blockNumber, out ErrorInfo newErrorInfo)
        {
            // A new ErrorInfo is returned even when parsing succeeds, leaving its default state.
            newErrorInfo = new ErrorInfo();

            // int.TryParse uses the current culture and rejects null, empty and out-of-range text,
            // for example "99999999999".
            bool parsed = int.TryParse(inputValue, out blockNumber);
            if (!parsed)
            {
                newErrorInfo.ErrorState = ErrorState.ConvertingError;
                // The description is left empty, so only the error state reports the parse
                // failure.
                newErrorInfo.ErrorDescription = String.Empty;
            }

            return parsed;
        }
        #endregion Helper methods

        #region Abstract Methods
        protected abstract void InteralSetValue(int blockNumber);
        protected abstract object InternalGetValue();
        protected abstract String ConstrainingNamePropertyValue {get;}
        protected abstract RseBlockClassType RseBlockClassType { get;}
        protected abstract DBType DbType { get;}
        #endregion Abstract Methods
    }
}
