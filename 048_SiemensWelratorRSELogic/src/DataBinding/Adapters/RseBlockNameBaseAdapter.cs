/*
 * Exposes the name of an RSE block as a string-typed settings property and keeps that property in
 * step with the project model. Subclasses supply where the name is read and written, the block
 * class and DB type, and which events to watch. ValidateValue first enforces the maximum name
 * length itself and only then asks the block service to check the name against the PLC, copying
 * the service's error information to the caller. Change tracking comes from three sources that all
 * raise OnValueChanged: block-service callbacks identified by a cookie, model notifications
 * identified by a notification id, and name or number events on the settings proxy. Each Register
 * call needs a matching Unregister call with the same arguments.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

using Siemens.Welrator.RSE.Interfaces;
using __res = Siemens.Welrator.Rse.Logic.__res;

using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    #region RseBlockNameBaseAdapter

    /// <summary>
    /// Adapter for the name of the RSE FB / FC /DBs
    /// </summary>
    public abstract class RseBlockNameBaseAdapter : SettingsPropertyAdapterBase
    {
        #region InternalSetValue

        /// <summary>
        /// Internal method which sets block name in the proxy object
        /// </summary>
        /// <param name="blockName">block name</param>
        protected abstract void InternalSetValue(string blockName);

        #endregion

        #region GetInternalValue

        /// <summary>
        /// return the block name
        /// </summary>
        protected abstract object InternalGetValue();

        #endregion

        #region internal construction

        /// <summary>
        /// internal construction.
        /// </summary>
		internal RseBlockNameBaseAdapter(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject,
                                         IPropertyContainer container, IServiceProvider serviceProvider) : base(container, serviceProvider)
        {
            m_PlcCoreObject = plcCoreObject;
            // The service is fetched once and held for the adapter's lifetime; if the provider
            // does not offer it the field stays null, and the registration paths below check for
            // that.
            m_RseBlockService = (IRseBlockService)serviceProvider.GetService(typeof(IRseBlockService));
            // A null cookie and an invalid notification id mark "not registered yet", which the
            // unregister methods test before undoing anything.
            m_Cookie = null;
            m_NotificationId = NotificationId.InvalidId;
            m_RseIecplFacade = rseIecplFacade;
        }

        #endregion

        #region IPropertyAdapter Members

        #region SetValueWithoutCommand (overrides SettingsPropertyAdapterBase)

        /// <summary>
        /// sets value without command
        /// </summary>
        public override void SetValueWithoutCommand(object value)
        {
            //we can only work on string type
            string newName = value as string;
            // Values that are not strings, including null, are ignored silently: no name is
            // written and no error is raised.
            if (newName != null)
            {
                // Writes straight through the subclass with no validation, so callers are expected
                // to have run ValidateValue first.
                InternalSetValue(newName);
            }
        }

        #endregion

        #region InternPropertyValue (overrides SettingsProxyBase)

        /// <summary>
        /// gets the intern property value
        /// </summary>
        /// <returns>returns the value</returns>
        protected override object InternPropertyValue()
        {
            // Reading is delegated to the subclass, which decides which proxy property backs this
            // adapter.
            return InternalGetValue();
        }

        #endregion

        #region ValidateValue (overrides SettingsProxyBase)

        /// <summary>
        /// Validates the block name, and returns the language independent error information.
        /// </summary>
        /// <param name="inputValue">value that is to be validated.</param>
        /// <param name="errorInfo">Output. Explains why an error or warning occurred.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid] [the specified input value]; otherwise, <c>false</c>.
        /// </returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Assigned in both branches below; the early return for an over-long name bypasses it.
            bool isValid;
            //validate invalid input type in base.
            if (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo))
            {
                // The input passed the convertibility check above, so this conversion is expected
                // to succeed and yield a string.
                string name = (string)TypeConverter.ConvertFrom(inputValue);

                //Report an error before calling the Core-Method, because name check could be false, when the length of the input is too long
                if (!string.IsNullOrEmpty(name) && name.Length > SettingsProxy.MaxFBBlockNameLength)
                {
                    // The length limit is checked here because the service's name check may
                    // misjudge over-long input. For example, with a limit of 10 an 11-character
                    // name stops here and the service is never called, while a 10-character name
                    // goes on. Null or empty names skip this check and are judged by the service
                    // alone.
                    MultiLanguageString message = new MultiLanguageString("GeneralError_BlockNameToLong",
                                                                          Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                                                          __res.General.ResourceManager.BaseName);
                    // The caller's error info is filled directly and false is returned, so nothing
                    // from the service reaches the caller in this case.
                    errorInfo.ErrorState = ErrorState.Error;
                    // The localized format string is resolved with the invariant culture, and the
                    // limit is passed as its format argument.
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture,
                                                               message.ToString(CultureInfo.InvariantCulture),
                                                               SettingsProxy.MaxFBBlockNameLength);
                    return false;
                }

                ErrorInfo localErrorInfo;
                // The subclass's block class and DB type tell the service which kind of block the
                // name is checked for, and the same length limit is passed on.
                isValid = m_RseBlockService.ValidateBlockName(m_RseIecplFacade,
                                                              SettingsProxy, m_PlcCoreObject, name, SettingsProxy.MaxFBBlockNameLength, RseBlockClassType,
                                                              DBType, out localErrorInfo);
                // The service's result is copied to the caller whether the name is valid or not,
                // so the caller's error info also receives the service's state on success.
                localErrorInfo.CopyTo(errorInfo);
            }
            else
            {
                // The convertibility check has already written its own error into errorInfo, so
                // only the result needs to be set here.
                isValid = false;
            }
            return isValid;
        }

        #endregion

        #region PropertyType (implements PropertyAdapterBase)

        /// <summary>
        /// underlying property type
        /// </summary>
        public override Type PropertyType
        {
            // Fixed to string, which matches the StringConverter below and the cast in
            // ValidateValue.
            get { return typeof(string); }
        }

        #endregion

        #region TypeConverter (implements PropertyAdapterBase)

        /// <summary>
        /// TypeConverter to convert property values to strings.
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter is created on every access; no state is kept between calls.
                return new StringConverter();
            }
        }

        #endregion

        #endregion

        #region internal members

        #region BlockChangedEventHandler

        private void BlockChangedEventHandler(object sender, EventArgs args)
        {
            // Any block change reported by the block service is treated as a possible change of
            // this property's value.
            OnValueChanged();
        }

        /// <summary>
        /// RegisterForBlockChangedEvents
        /// </summary>
        /// <param name="rseBlockClassType"></param>
        protected void RegisterForBlockChangedEvents(RseBlockClassType rseBlockClassType)
        {
            // Registration with the block service is skipped when either the service or the core
            // object is missing, and the cookie then stays null.
            if (m_RseBlockService != null && m_PlcCoreObject != null)
            {
                // The returned cookie is the only handle for undoing this registration later.
                m_Cookie = m_RseBlockService.RegisterForBlockChangedEvents(m_PlcCoreObject,
                                                                           new EventHandler(BlockChangedEventHandler),
                                                                           rseBlockClassType);
            }

            // Runs even when the block-service registration was skipped; it depends only on a
            // notification service being available from the core object.
            RegisterForNotificationBlockChangedEvents(rseBlockClassType);
        }

        /// <summary>
        /// UnregisterForBlockChangedEvents
        /// </summary>
        protected void UnregisterForBlockChangedEvents()
        {
            // Relies on the cookie set by RegisterForBlockChangedEvents; without an earlier
            // registration nothing is unregistered here.
            if (m_RseBlockService != null && m_Cookie != null)
            {
                m_RseBlockService.UnRegisterFromBlockChangedEvents(m_Cookie);
            }

            // Model-notification unsubscription is attempted in every case, independent of the
            // cookie.
            UnRegisterForNotificationBlockChangedEvents();
        }
        
        /// <summary>
        /// UnregisterForNotificationBlockChangedEvents
        /// </summary>
        protected void UnRegisterForNotificationBlockChangedEvents()
        {
            // Nothing is done unless a subscription id was stored, so calling this without a prior
            // subscription is harmless.
            if (m_NotificationId != NotificationId.InvalidId)
            {
                INotificationService notificationService = GetNotificationService();
                // If the core object can no longer provide a notification service, the id is kept
                // and a later call can try again.
                if (notificationService != null)
                {
                    notificationService.UnsubscribeNotification(m_NotificationId);
                    // Resetting the id makes a repeated unsubscribe a no-op.
                    m_NotificationId = NotificationId.InvalidId;
                }
            }
        }
        #endregion

        #region Notification

        /// <summary>
        /// RegisterForNotificationBlockChangedEvents
        /// </summary>
        /// <param name="rseBlockClassType"></param>
        private void RegisterForNotificationBlockChangedEvents(RseBlockClassType rseBlockClassType)
        {
            // Without a core object or notification service no subscription is made and the id
            // stays invalid.
            INotificationService notificationService = GetNotificationService();
            if (notificationService != null)
            {
                // Subscribes to model changes for the meta type that matches the block class (see
                // GetTypeId), so the callback covers every block of that kind and not one specific
                // block.
                m_NotificationId = notificationService.SubscribeNotification(NotificationType.Model,
                                                                             ModelChangeTypes.StructureChanged | ModelChangeTypes.ModeChanged | ModelChangeTypes.RecursiveChildChanged,
                                                                             GetTypeId(rseBlockClassType),
                                                                             delegate (NotificationType notificationType,
                                                                                       ModelChangeTypes modelChangeTypes,
                                                                                       IModelChanges modelChanges)
                                                                             {
                                                                                 //inserted or removed
                                                                                 if (modelChangeTypes == ModelChangeTypes.StructureChanged)
                                                                                 {
                                                                                     // The callback tests for equality, so it fires only
                                                                                     // when the change type is StructureChanged alone; a
                                                                                     // notification that combines it with ModeChanged or
                                                                                     // RecursiveChildChanged does not trigger a value
                                                                                     // change.
                                                                                     OnValueChanged();
                                                                                 }

                                                                             });
            }
        }

        /// <summary>
        /// GetNotificationService
        /// </summary>
        /// <returns></returns>
        private INotificationService GetNotificationService()
        {
            INotificationService notificationService = null;
            // Without a core object null is returned, and every caller treats that as "no
            // notification service".
            if (m_PlcCoreObject != null)
            {
                notificationService = m_PlcCoreObject.GetNotificationService();
            }
            return notificationService;
        }
        
        /// <summary>
        /// GetTypeId
        /// </summary>
        /// <returns>TypeId</returns>
        private static TypeId GetTypeId(RseBlockClassType rseBlockClassType)
        {
            TypeId typeId = TypeId.InvalidId;
            // DB maps to the data-block type and both FB and FC map to the logic-block type; any
            // other class type keeps InvalidId.
            switch(rseBlockClassType)
            {
                case RseBlockClassType.DB:
                    typeId = MetaObjectTypes.DataBlock;
                    break;
                case RseBlockClassType.FB:
                    typeId = MetaObjectTypes.LogicBlock;
                    break;
                // FC shares the logic-block type with FB, so an FC adapter is notified about
                // changes to FBs too, and the other way round.
                case RseBlockClassType.FC:
                    typeId = MetaObjectTypes.LogicBlock;
                    break;
            }

            // InvalidId is passed to SubscribeNotification unchanged for unmapped class types.
            return typeId;
        }
        #endregion
        #region Events



        /// <summary>
        /// RegisterEventsBlockName
        /// </summary>
        /// <param name="settingsProxyHandler"></param>
        protected void RegisterEventsBlockName(SettingsProxyHandler settingsProxyHandler)
        {
            // Each supported value adds the shared name handler to exactly one proxy event.
            // Registering the same value twice adds the handler twice, so every Register call
            // needs exactly one matching Unregister call.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.FCBlockNameChanged:
                    SettingsProxy.FCBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    SettingsProxy.FBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    SettingsProxy.DBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    SettingsProxy.GlobalDBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    SettingsProxy.PBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    SettingsProxy.PNBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    SettingsProxy.UserFBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    SettingsProxy.UserDBBlockNameChanged += BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    SettingsProxy.DiagnosticStatusDBNameChanged += BlockNameChangedHandler;
                    break;
                // Unsupported values, including the number-changed kinds, throw instead of being
                // ignored.
                default: throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Unregister from specified event.
        /// </summary>
        /// <param name="settingsProxyHandler">the type of event to be unregistered from</param>
        protected void UnregisterEventsBlockName(SettingsProxyHandler settingsProxyHandler)
        {
            // Mirrors RegisterEventsBlockName case for case; removing a handler that was never
            // added has no effect.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.FCBlockNameChanged:
                    SettingsProxy.FCBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    SettingsProxy.FBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    SettingsProxy.DBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    SettingsProxy.GlobalDBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    SettingsProxy.PBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    SettingsProxy.PNBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    SettingsProxy.UserFBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    SettingsProxy.UserDBBlockNameChanged -= BlockNameChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    SettingsProxy.DiagnosticStatusDBNameChanged -= BlockNameChangedHandler;
                    break;
                default: throw new NotImplementedException();
            }
        }

        private void BlockNameChangedHandler(object sender, RseSettingChangedEventArgs e)
        {
            // The three checks reject a missing sender, missing event args or missing inner change
            // args with ArgumentNullException before the args are read.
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

            // Changes raised while an undo recreates objects do not raise a value change.
            if (!e.ObjectChangedEventArgs.CreatedDuringUndo)
            {
                OnValueChanged();
            }
        }

        /// <summary>
        /// RegisterEventsBlockNumber
        /// </summary>
        /// <param name="settingsProxyHandler"></param>
        protected void RegisterEventsBlockNumber(SettingsProxyHandler settingsProxyHandler)
        {
            // Each supported number event is connected to the number handler, which does not raise
            // a value change; FB number changes that should refresh the value use
            // RegisterEventsFBNumber instead.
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
                default: throw new NotImplementedException();
            }

        }


        /// <summary>
        /// Unregister from specified event.
        /// </summary>
        /// <param name="settingsProxyHandler">the type of event to be unregistered from</param>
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
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Performs only the same null checks on sender and args as the name handler and raises no
        /// value change.
        /// </summary>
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
        }

        /// <summary>
        /// RegisterEventsFBNumber
        /// </summary>
        protected void RegisterEventsFBNumber()
        {
            // Connects the FB number event to the handler that always raises a value change.
            SettingsProxy.FBBlockNumberChanged += FBNumberChangedHandler;
        }

        /// <summary>
        /// UnregisterEventsFBNumber
        /// </summary>
        protected void UnregisterEventsFBNumber()
        {
            SettingsProxy.FBBlockNumberChanged -= FBNumberChangedHandler;
        }

        /// <summary>
        /// RegisterEventsUserFBBlockNumber
        /// </summary>
        protected void RegisterEventsUserFBBlockNumber()
        {
            // Uses the same handler as the FB number event, so user FB number changes also raise a
            // value change.
            SettingsProxy.UserFBBlockNumberChanged += FBNumberChangedHandler;
        }

        /// <summary>
        /// UnregisterEventsUserFBBlockNumber
        /// </summary>
        protected void UnregisterEventsUserFBBlockNumber()
        {
            SettingsProxy.UserFBBlockNumberChanged -= FBNumberChangedHandler;
        }

        /// <summary>
        /// Unlike the name handler, this one does not check its arguments or the undo flag.
        /// </summary>
        private void FBNumberChangedHandler(object sender, RseSettingChangedEventArgs e)
        {
            OnValueChanged();
        }

        #endregion

        #endregion

        #region members

        /// <summary>
        /// Service for block name validation
        /// </summary>
        private IRseBlockService m_RseBlockService;
        /// <summary>
        /// PLC Core Object
        /// </summary>
        private IRSECoreObject m_PlcCoreObject;
        /// <summary>
        /// NotificationId
        /// </summary>
        private NotificationId m_NotificationId;
		/// <summary>
        /// RseIecplFacade
        /// </summary>
        private IRSEIecplFacade m_RseIecplFacade;



        /// <summary>
        /// Class type for which the service is registering.
        /// Subclasses implement this by return the corresponding value.
        /// </summary>
        protected abstract RseBlockClassType RseBlockClassType { get; }

        /// <summary>
        /// Database type, if applicable
        /// </summary>
        protected abstract Interfaces.Logic.Services.DBType DBType { get; }


        /// <summary>
        /// cookie for service registration
        /// </summary>
        private ICookie m_Cookie;

        /// <summary>
        /// The value which limits block numbers.
        /// </summary>
        protected abstract int ConstrainingNumberPropertyValue { get; }
        #endregion
    }
    #endregion
}
