namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.Collections.Generic;
   using Siemens.Automation.Basics.DataBinding;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.CommonServices.ClipboardService;
   using Siemens.Automation.CommonServices.Undo;
   using Siemens.Automation.DomainServices;
   using Siemens.Automation.Multiuser.AutoMark;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.ObjectFrame.Notification;
   using Siemens.Automation.ObjectFrame.Persistence;
   using Siemens.Automation.Utilities;
   using Siemens.Welrator.Lang.CrossReference.DOLExternal;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
   using Siemens.Welrator.PlcLanguages.BlockLogic;
   using Siemens.Welrator.PlcLanguages.VatService;
   using Siemens.TechTrace.Device.Plc.Common;
   using Siemens.TechTrace.Device.Plc.CultureVariant;
   using Siemens.TechTrace.Device.Plc.Helper;
   using Siemens.TechTrace.Device.Plc.Interface;
   using Siemens.TechTrace.Device.Plc.Model.V14;
   using Siemens.TechTrace.Device.Plc.S71500.Helper;
   using Siemens.TechTrace.Device.Plc.S71500.NamedValue;
   using Siemens.TechTrace.Editor.Common;
   using Siemens.TechTrace.Editor.Common.DataBinding;
   using Siemens.TechTrace.Editor.Common.ViewModel;
   using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.PropertyAdapterIds;
   using Siemens.TechTrace.Editor.Interfaces.Strategy;
   using Siemens.TechTrace.Editor.Interfaces.Strategy.ProjectConvert;
   using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

   /// <summary>
   ///   Base class for logics responsible for the PLC specific configuration.
   /// </summary>
   internal abstract class BaseDeviceConfigurationLogic : DeviceLogic, IBaseDeviceConfigurationLogic, ILogicProjectConverter
   {
      #region constants

      /// <summary>
      ///   See application key of Plc.resx for all keys (with appropriate value prefix).
      /// </summary>
      private const string s_PropertyResourcePrefix = "Property_TraceDeviceLogic";

      /// <summary>
      ///   The factor to convert the nanoseconds used to handle the cycle time to seconds. For use in Property_RecordingSettings_RecordingSettingsCycleTime.
      /// </summary>
      private const double s_NanoToSeconds = 1000000000;

      /// <summary>
      ///   Prefix for recording trace settings properties.
      /// </summary>
      protected const string PropertyRecordingSettingsResourcePrefix = "Property_RecordingSettings_";

      /// <summary>Measured unit.</summary>
      protected const string MeasuredUnit = "s";

      #endregion

      #region fields

      private readonly INamedValueTypeProvider m_NamedValueTypeProvider;

      /// <summary>
      ///   The ident manager notification service used to subscribe for ident changes.
      /// </summary>
      private INotificationServiceIdent m_IdentManagerNotificationService;

      /// <summary>
      ///   The cookie used to cancel the registration for notification "Adapt Merged Idents".
      /// </summary>
      private IIdentManagerCookie m_IdentsMergedWriteNotificationId;

      /// <summary>
      ///   Stores whether the ident manager events should be fired or not.
      ///   If true then need to update the ident configuration on
      ///   editor save.
      /// </summary>
      private bool m_IdentManagerEventsEnabled;

      /// <summary>
      ///   Stores a cookie that can be used to undo ident manager event firing.
      ///   Needed if a trace is created in a subproject as then the ident configuration
      ///   is determined on editor open and needs to be stored as update ident manager
      ///   events should not be fired in this case.
      /// </summary>
      private IIdentManagerCookie m_IdentManagerEventDisableCookie;

      /// <summary>
      ///   The cookie used to cancel the registration for notification "Adapt Idents".
      /// </summary>
      private IIdentManagerCookie m_IdentsChangedWriteNotificationId;

      /// <summary>
      ///   The cookie used to cancel the registration for notification "Adapt Idents".
      /// </summary>
      private IIdentManagerCookie m_IdentsChangedUpdateBLNotificationId;

      /// <summary>
      ///   Manages the identifier environment including the global check results.
      /// </summary>
      private IIdentManagerExternal m_IdentManager;

      /// <summary>
      ///   The ident resolver.
      /// </summary>
      private IIdentResolver m_IdentResolver;

      /// <summary>
      ///   Indicates if the idents otherwise the whole logic data should be determined as invalid. To
      ///   prevent to deliver incorrect trace configuration in e.g. a incorrect surrounding data block
      ///   name.
      /// </summary>
      private bool m_IdentsInvalid;

      /// <summary>
      ///   Common UID management.
      /// </summary>
      private ICommonUIdProvider m_CommonUIdProvider;

      /// <summary>
      ///   The undo manager
      /// </summary>
      private IUndoManager m_UndoManager;

      /// <summary>
      ///   The cookie used to cancel the registration of the ident manager.
      /// </summary>
      private IIdentManagerCookie m_IdentManagerCookie;

      /// <summary>Used to check OB via VAT.</summary>
      private IVatSyntaxCheck m_VatSyntaxCheck;

      /// <summary>
      ///   The S7 address service to get the used mnemonic.
      /// </summary>
      private IAddressService m_AddressService;

      #endregion

      #region protected properties

      /// <summary>
      ///   Gets the PLC configuration.
      /// </summary>
      protected abstract ICoreObject GetPlcConfigurationPersistence(ITraceConfigurationReadOnly configuration);

      static BaseDeviceConfigurationLogic()
      {
         // A static delegate allows derived classes or callers to swap how the persistence object
         // is created. By default it is a non-transient TracePlcConfigurationData under the trace
         // core object.
         CreatePlcConfigurationPersistence = DoCreatePlcConfigurationPersistence;
         ConfigurationLogicPropertyDescriptors = new List<HostedPropertyDescriptor>
            {
               // PVC CONTENT
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(DeviceLogic), s_PropertyResourcePrefix, TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions),
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(ITraceDeviceLogic), s_PropertyResourcePrefix, TraceDeviceLogicPropertyAdapterId.ErrorDescriptions),

               // Recording settings
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(BaseDeviceConfigurationLogic), PropertyRecordingSettingsResourcePrefix, RecordingSettingsPropertyAdapterId.RecordingSettingsCycleReduction),
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(BaseDeviceConfigurationLogic), PropertyRecordingSettingsResourcePrefix, RecordingSettingsPropertyAdapterId.RecordingSettingsCycleTime),
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(BaseDeviceConfigurationLogic), PropertyRecordingSettingsResourcePrefix, RecordingSettingsPropertyAdapterId.RecordingSettingsCycleTimeUnit),
               MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(BaseDeviceConfigurationLogic), PropertyRecordingSettingsResourcePrefix, RecordingSettingsPropertyAdapterId.RecordingSettingsSampleEvent),
            };
      }

      /// <summary>
      ///   Standard constructor for BaseDeviceConfigurationLogic.
      /// </summary>
      /// <param name="propertyDescriptors">Must remain available for the entire lifecycle of the logic.</param>
      internal BaseDeviceConfigurationLogic(IEnumerable<HostedPropertyDescriptor> propertyDescriptors, IWorkingContext workingContext, ITraceDeviceInformation traceDeviceInformation, bool enableIdentManagerEvents)
         : base(propertyDescriptors, workingContext, traceDeviceInformation)
      {
         RangeValidator = Helper.RangeValidator.Instance;
         m_IdentManagerEventsEnabled = enableIdentManagerEvents;

         m_CommonUIdProvider = new CommonUIdProvider();
         m_VatSyntaxCheck = BusinessLogicHelper.LoadDlc<IVatSyntaxCheck>(this.WorkingContext.DlcManager, "PlcLanguages.BlockLogic.VatSyntaxCheck", true);
         m_UndoManager = BusinessLogicHelper.LoadDlc<IUndoManager>(this.WorkingContext.DlcManager, DlcServiceId.UndoManager, true);

         // Named value types are retrieved from tag tables which are located
         // in corresponding PLC programs or project hierarchy above.
         // Hence, INamedValueTypeProvider is instantiated using corresponding TraceCoreObject
         // which is located in the hierarchies below or near PLC programs.
         m_NamedValueTypeProvider = new NamedValueTypeProvider(workingContext, TraceDeviceInformation.CoreObject);

         // The address service exists only in project context. Elsewhere m_AddressService stays
         // null, and OnDispose skips it.
         if (BusinessLogicHelper.IsProjectContext(WorkingContext))
         {
            m_AddressService = BusinessLogicHelper.LoadDlc<IAddressService>(WorkingContext.DlcManager, "Siemens.Automation.DomainServices.AddressService", true /*needsRelease*/);
            m_AddressService.MnemonicChangedEvent += AddressServiceMnemonicChanged;
         }
      }

      #endregion

      #region Properties of Recording Settings

      /// <summary>
      ///   Recording Settings: Cycle reduction
      /// </summary>
      public int RecordingSettingsCycleReduction
      {
         get
         {
            // When no sample event exists the reduction reads as 0, which is below the validator's
            // minimum of 1.
            return this.Configuration.DeviceConfigurationSampleEvent?.Reduction ?? 0;
         }

         set
         {
            // The setter does not guard against null, so a sample event must exist before a value
            // is assigned.
            this.Configuration.DeviceConfigurationSampleEvent.Reduction = value;
         }
      }

      /// <summary>
      ///   Recording Settings: Cycle Time
      /// </summary>
      public double RecordingSettingsCycleTime
      {
         get
         {
            // SampleEventCycleTime is stored in nanoseconds. For example, 2500000 ns divided by
            // 1e9 gives 0.0025 s. The sample event must not be null here, unlike in the getters
            // that use the null-conditional.
            return this.Configuration.DeviceConfigurationSampleEvent.SampleEventCycleTime / s_NanoToSeconds;
         }
      }

      /// <summary>
      ///   Recording Settings: Cycle Time Unit.
      /// </summary>
      public string RecordingSettingsCycleTimeUnit
      {
         get { return "s"; }
      }

      /// <summary>
      ///   Recording Settings: Sample Event
      /// </summary>
      public string RecordingSettingsSampleEvent
      {
         get
         {
            return this.Configuration.DeviceConfigurationSampleEvent?.SampleEvent;
         }

         set
         {
            this.Configuration.DeviceConfigurationSampleEvent.SampleEvent = value;
         }
      }
      #endregion

      #region properties

      /// <summary>
      ///   Provides access to utility functions for range validation.
      /// </summary>
      protected IRangeValidator RangeValidator { get; }

      /// <summary>
      ///   Gets or sets the delegate used to create the PLC configuration persistence.
      /// </summary>
      internal static System.Func<ITraceConfigurationReadOnly, ICoreObject> CreatePlcConfigurationPersistence { get; set; }

      /// <summary>
      ///   Gets the property descriptors for properties contributed by this logic.
      /// </summary>
      protected static List<HostedPropertyDescriptor> ConfigurationLogicPropertyDescriptors { get; }

      #endregion

      #region methods

      /// <summary>
      ///   Frees all resources used by the object.
      /// </summary>
      protected override void OnDispose()
      {
         // Unsubscribing has to come first, while the ident manager is still valid.
         // ResetEditorEnvironment then releases its cookies.
         SignOutIdentChangedEvents();
         ResetEditorEnvironment();
         DisposeHelper.CallDispose(m_NamedValueTypeProvider);

         // Services are unloaded only while the working context is still attached, because the DLC
         // manager may no longer be usable once detaching.
         if (!WorkingContext.IsDetached && !WorkingContext.IsDetaching)
         {
            IDlcManager dlcManager = WorkingContext.DlcManager;

            if (m_CommonUIdProvider != null)
            {
               if (m_CommonUIdProvider is IDlc dlc)
               {
                  dlcManager.Unload(dlc);
               }

               m_CommonUIdProvider = null;
            }

            if (m_VatSyntaxCheck != null)
            {
               if (m_VatSyntaxCheck is IDlc dlc)
               {
                  dlcManager.Unload(dlc);
               }

               m_VatSyntaxCheck.Dispose();
               m_VatSyntaxCheck = null;
            }

            if (m_UndoManager != null)
            {
               if (m_UndoManager is IDlc dlc)
               {
                  dlcManager.Unload(dlc);
               }

               m_UndoManager = null;
            }

            if (m_AddressService != null)
            {
               // The mnemonic handler is removed before unloading, so the service no longer calls
               // back into a disposed logic.
               m_AddressService.MnemonicChangedEvent -= AddressServiceMnemonicChanged;
               
               if (m_AddressService is IDlc dlc)
               {
                  dlcManager.Unload(dlc);
               }

               m_AddressService = null;
            }
         }

         base.OnDispose();
      }

      /// <summary>
      ///   Adapts/updates defined ident names or idents vars if required.
      /// </summary>
      /// <param name="invalidIdents">Collection of ident(s) that are invalid (e.g. after ident manager renaming).</param>
      public void AdaptIdents(IList<IdentCheckResult> invalidIdents)
      {
         // Without an ident manager this does nothing. An empty result leaves the configuration
         // untouched.
         Dictionary<int, List<OperandUpdateInfo>> adaptedOperands = m_IdentManager?.AdaptIdents(invalidIdents);
         if (adaptedOperands != null && adaptedOperands.Count != 0)
         {
            Configuration.AdaptIdents(adaptedOperands.Values);
         }
      }

      /// <summary>
      ///   Updates the cycle time of the sample event.
      /// </summary>
      public bool UpdateSampleEventCycleTime()
      {
         return Configuration.UpdateSampleEventCycleTime();
      }

      /// <summary>
      ///   Methode for converting the logic
      /// </summary>
      public void Convert()
      {
         Configuration.ReloadConfiguration(m_CommonUIdProvider);
      }

      /// <summary>
      ///   Enables or disables ident manager events according to the parameter enable.
      /// </summary>
      /// <param name="enable">If true ident manager events are enabled. If false ident manager events are disabled.</param>
      internal void EnableIdentMangerEvents(bool enable)
      {
         // A repeated call with the current state does nothing, and nothing happens before an
         // ident manager exists.
         if (this.m_IdentManager != null && enable != m_IdentManagerEventsEnabled)
         {
            if (enable)
            {
               // Ident updates that were suppressed while events were disabled are replayed before
               // the disable cookie is released. Without the cookie, there is nothing pending to
               // replay.
               if (m_IdentManagerEventDisableCookie != null)
               {
                  UpdateIdents();

                  this.m_IdentManagerEventDisableCookie.Dispose();
                  this.m_IdentManagerEventDisableCookie = null;
               }
            }
            else
            {
               // Registering in BlockLogic mode holds back ident manager event firing until this
               // cookie is disposed.
               this.m_IdentManagerEventDisableCookie = this.m_IdentManager.Register(IdentManagerRegisterMode.BlockLogic);
            }

            this.m_IdentManagerEventsEnabled = enable;
         }
      }

      /// <summary>
      ///   Handles notification sent by ident manager while update of memory layout.
      /// </summary>
      /// <param name="notificationType">The notification type. Expected <see cref="NotificationType.UpdateBL"/>.</param>
      /// <param name="identChangeTypes">The ident change types.</param>
      /// <param name="identChanges">The changed idents.</param>
      internal void OnIdentsChangedUpdateBL(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
      {
         ExceptionHelper.ThrowIfNotEqual(notificationType, NotificationType.UpdateBL, "Expected NotificationType.UpdateBL but was " + notificationType);
         ExceptionHelper.ThrowIfNull(identChanges, "identChanges");

         IEnumerable<int> changedIdentRefIds = identChanges.GetChangedIdents(identChangeTypes);
         if (changedIdentRefIds != null)
         {
            // The sample event updates are bracketed by UpdateStart and the base UpdateFinish. The
            // override UpdateFinish is bypassed here because it would reread the whole
            // configuration and re-register with the ident manager while its notification is still
            // being handled.
            UpdateStartByIdentManager();

            foreach (int changedIdentRefId in changedIdentRefIds)
            {
               // With no ident manager, Get is not called and null is passed on, so
               // LoadIdentAfterUpdateBL would fail when it reads Locations.
               IIdent changedIdent = m_IdentManager?.Get(changedIdentRefId);
               this.LoadIdentAfterUpdateBL(changedIdent);
            }

            UpdateFinishByIdentManager();
         }
      }

      /// <summary>
      ///   Handles notification sent by ident manager while write of instance DB.
      /// </summary>
      /// <param name="notificationType">The notification type. Expected <see cref="NotificationType.Write"/>.</param>
      /// <param name="identChangeTypes">The ident change types.</param>
      /// <param name="identChanges">The changed idents.</param>
      internal void OnIdentsChangedWrite(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
      {
         ExceptionHelper.ThrowIfNotEqual(notificationType, NotificationType.Write, "Expected NotificationType.Write but was " + notificationType);
         ExceptionHelper.ThrowIfNull(identChanges, "identChanges");

         IEnumerable<int> changedIdentRefIds = identChanges.GetChangedIdents(identChangeTypes);
         if (changedIdentRefIds != null)
         {
            foreach (int changedIdentRefId in changedIdentRefIds)
            {
               IIdent changedIdent = m_IdentManager?.Get(changedIdentRefId);
               // Unlike the UpdateBL path, a missing ident throws here before it is adapted.
               ExceptionHelper.ThrowIfNull(changedIdent, "ident");

               AdaptMergedIdents(changedIdent);
            }
         }
      }

      /// <summary>
      ///   Handles notification sent by ident manager while merging, e.g.
      ///   when surrounding block is merged into a for own meaning block, e.g. when
      ///   copying complete module to other PLC.
      /// </summary>
      /// <param name="notificationType">The notification type. Expected <see cref="NotificationType.Write"/>.</param>
      /// <param name="identChangeTypes">The ident change types.</param>
      /// <param name="identChanges">The changed idents.</param>
      internal void OnIdentsMergedWrite(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
      {
         ExceptionHelper.ThrowIfNotEqual(notificationType, NotificationType.Write, "Expected NotificationType.Write but was " + notificationType);
         // The Merged flag must be present in the change types. Other flags may also be set,
         // because only the Merged bit is masked and compared.
         ExceptionHelper.ThrowIfNotEqual(identChangeTypes & IdentChangeTypes.Merged, IdentChangeTypes.Merged, "OnIdentsMergedWrite cannot be executed for IdentChangeTypes " + identChangeTypes + ".");

         ExceptionHelper.ThrowIfNull(identChanges, "identChanges");

         // Only merge notifications tied to this subscription's cookie are returned, so the
         // merged-write cookie must be set before this handler can see any merges.
         IEnumerable<MergedIdents> mergedIdentRefIds = identChanges.GetMergedIdents(m_IdentsMergedWriteNotificationId);
         if (mergedIdentRefIds != null)
         {
            foreach (MergedIdents mergedIdents in mergedIdentRefIds)
            {
               IIdent mergedIdent = m_IdentManager?.Get(mergedIdents.TargetIdentRefId);
               ExceptionHelper.ThrowIfNull(mergedIdent, "OnIdentsMergedWrite cannot be executed if the target ident cannot be accessed.");

               AdaptMergedIdents(mergedIdent);
            }
         }
      }

      /// <summary>
      ///   Update if specific configuration variables changed in restart,
      ///   e.g. rename of PLC or trace in Engineering system while being erroneous state.
      /// </summary>
      /// <param name="configuration">The configuration.</param>
      /// <param name="readOnly">Used to determine if connection related call (true) or not (false).</param>
      protected void UpdateIdentsReadConfiguration(ITraceConfiguration configuration, bool readOnly)
      {
         if (configuration == null)
         {
            throw new System.ArgumentNullException("configuration");
         }

         // Old subscriptions and ident manager cookies are released before a new ident manager is
         // set up. Otherwise handlers from the previous configuration would stay attached and
         // cookies would leak.
         SignOutIdentChangedEvents();
         ResetEditorEnvironment();

         bool configurationExists = ConfigurationExists(configuration, readOnly, out ICoreObject plcConfigurationPersistence);

         // An empty trace gets no ident manager, so m_IdentManager stays null and every later use
         // has to tolerate null.
         if (!configuration.IsEmptyTrace)
         {
            m_CommonUIdProvider.Reset();
            SetupIdentManager(plcConfigurationPersistence);
         }

         ReadConfiguration(configuration, configurationExists);

         if (configurationExists)
         {
            // Zero means no UID has been used yet. In that case the provider keeps the reset state
            // from above instead of being initialized with zero.
            if (Configuration.MaximumUsedUid != 0)
            {
               m_CommonUIdProvider.ResetAndInitialize(Configuration.MaximumUsedUid);
            }

            // No update of ident manager and invalid check within undo/redo
            if ((m_UndoManager?.UndoActionPhase.Equals(UndoActionPhase.Default) ?? true))
            {
               // If the configuration loaded isn't read only the recording settings and the
               // signal view is updated according to the changed idents and the test Advanced Check is performed.
               // Otherwise the state and reason of generation is set. Only set the idents and the sample event to invalid if
               // the recording settings are invalid or vat doesn't support the ccd file.
               // The ownership isn't set. The logic and with it the UI elements will recognize that fact and will be grayed in the UI.
               if (!readOnly && m_IdentManagerEventsEnabled)
               {
                  UpdateIdents();
                  ICommand reloadSignalIdents = CommandProcessor.CreateCommand("TechTrace.ReloadSignalIdents", new List<object> { Configuration.Signals, m_IdentResolver });
                  CommandProcessor.Execute(reloadSignalIdents);
               }
               else
               {
                  // In read-only or events-disabled mode the idents are only checked and never
                  // adapted. The result is kept in m_IdentsInvalid, which UpdateFinish later uses
                  // to set ReadOnly.
                  IList<IdentCheckResult> identsInvalid = m_IdentManager?.CheckIdents();
                  bool hasDirtyCycleTimes = Configuration.DeviceConfigurationSampleEvent.HasDirtyCycleTime();
                  // An empty check result is treated as valid, just like a null result when no
                  // ident manager exists.
                  m_IdentsInvalid = (identsInvalid != null && identsInvalid.Count > 0) || hasDirtyCycleTimes;
               }
            }

            LoadNvtValues();
         }
         else
         {
            // The persistence object was only just created, so the configuration is initialized as
            // new. UIDs come from the freshly reset provider.
            Configuration.HandleNewConfiguration(m_CommonUIdProvider);
         }

         // Register for ident manager changed only if the trace is not empty.
         if (!configuration.IsEmptyTrace)
         {
            SignInIdentChangedEvents();
         }
      }

      /// <summary>
      ///   Handles the UpdateFinish call.
      /// </summary>
      protected override void UpdateFinish()
      {
         // The configuration is reread as read-only, so a missing PLC configuration is not created
         // during an update cycle. Its ident check result then decides whether the configuration
         // stays writable.
         ITraceConfiguration traceCfgRO = (ITraceConfiguration)TraceConfigurationReadOnly;
         UpdateIdentsReadConfiguration(traceCfgRO, true);

         // If idents are invalid or cycle times are dirty, the configuration is set to read-only,
         // which greys out the editor until the idents are adapted.
         Configuration.ReadOnly = m_IdentsInvalid;
         base.UpdateFinish();
      }

      /// <summary>
      ///   Gets the service provider for the object.
      /// </summary>
      /// <param name="serviceType">The service type.</param>
      /// <returns>The service object, or null.</returns>
      protected override object GetService(System.Type serviceType)
      {
         // core object is needed to get the logic files
         if (serviceType == typeof(ICoreObject) || serviceType == typeof(IObjectScopeProvider))
         {
            // The trace core object serves both ICoreObject and IObjectScopeProvider requests.
            return TraceConfigurationReadOnly.TraceCoreObject;
         }

         if (serviceType == typeof(IVatSyntaxCheck))
         {
            return this.m_VatSyntaxCheck;
         }

         if (serviceType == typeof(IIdentResolver))
         {
            return m_IdentResolver;
         }

         if (serviceType == typeof(ICommonUIdProvider))
         {
            return m_CommonUIdProvider;
         }

         if (serviceType == typeof(INamedValueTypeProvider))
         {
            return m_NamedValueTypeProvider;
         }

         return base.GetService(serviceType);
      }

      /// <summary>
      ///   Gets a service object of the specified type.
      /// </summary>
      /// <param name="propertyAdapter">The property adapter to get the service for.</param>
      /// <param name="serviceType">The service type.</param>
      /// <returns>A service object of type serviceType.</returns>
      protected override object GetAdapterService(IPropertyAdapter propertyAdapter, System.Type serviceType)
      {
         if (serviceType == typeof(IPropertyValidateValue))
         {
            if (propertyAdapter.PropertyName == RecordingSettingsPropertyAdapterId.RecordingSettingsSampleEvent)
            {
               return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                  {
                     // The entered value is ignored. The sample event stored in the configuration
                     // is validated instead, so the result reflects whatever value has already
                     // been written.
                     errorInfo.ErrorState = Configuration.DeviceConfigurationSampleEvent.ValidateSampleEvent(out string description);
                     errorInfo.ErrorDescription = description;
                     return true;
                  });
            }

            if (propertyAdapter.PropertyName == RecordingSettingsPropertyAdapterId.RecordingSettingsCycleReduction)
            {
               return new SimpleValidator<int>((inputValue, typeContext, cultureInfo, errorInfo) =>
               {
                  // The reduction is valid from 1 to int.MaxValue. Values below 1 report
                  // ReductionValueToSmall. The validator always returns true and reports failure
                  // only through errorInfo.
                  errorInfo.ErrorState = this.RangeValidator.ValidateRange(inputValue, 1, nameof(Resources.ReductionValueToSmall), int.MaxValue, string.Empty, out string description);
                  errorInfo.ErrorDescription = description;
                  return true;
               });
            }
         }

         return base.GetAdapterService(propertyAdapter, serviceType);
      }

      /// <summary>
      ///   Gets a dictionary Id-resource of headers in ErrorManager in case of error(s).
      /// </summary>
      protected override IEnumerable<MultiLanguageString> ErrorDescriptions => Configuration.CollectErrorDescriptions();

      /// <summary>
      ///   Gets the client data length.
      ///   Not used fo S7-1500.
      /// </summary>
      protected override uint GetClientDataLength()
      {
         return 0;
      }

      /// <summary>
      ///   This method checks if the configuration contains identifiers which have to be adapted.
      ///   Checks if the sample event relates to an outdated ident resp. mnemonic.
      ///   If an outdated ident/mnemonic is used the sample event is cleared.
      /// </summary>
      protected virtual void OnAdaptIdent(IIdent ident, int changedIdentXRefLocationUid)
      {
         Configuration.DeviceConfigurationSampleEvent.AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
      }

      /// <summary>
      ///   Called when the first event handler is registered for an event that is exposed by this object.
      /// </summary>
      protected override void OnFirstEventRegistration()
      {
         base.OnFirstEventRegistration();
         // Adapters are attached only while someone listens for events and are detached on the
         // last unregistration, so no change events are relayed when nobody listens.
         AttachPropertyAdapters();
      }

      /// <summary>
      ///   Called when the last event handler is unregistered from all events that are exposed by this object.
      /// </summary>
      protected override void OnLastEventUnregistration()
      {
         DetachPropertyAdapters();
         base.OnLastEventUnregistration();
      }

      /// <summary>
      ///   Called when property adapters should be attached. Derived classes can override this method
      ///   to attach property adapters for their own properties.
      /// </summary>
      protected virtual void OnAttachPropertyAdapters()
      {
         // hook to child class.
      }

      /// <summary>
      ///   Attaches the property adapters to the property changed event.
      /// </summary>
      private void AttachPropertyAdapters()
      {
         if (Configuration is IPropertyContainer propertyContainer)
         {
            // Changes to the configuration's sample event, cycle time and reduction are relayed as
            // hosted property changes of this logic.
            PropertyHelper.AttachPropertyChangedEvent(PropertyAdapters, propertyContainer, nameof(S71500.Configuration.IBaseDeviceConfigurationSampleEvent.SampleEvent), OnSampleEventChanged);
            PropertyHelper.AttachPropertyChangedEvent(PropertyAdapters, propertyContainer, nameof(S71500.Configuration.IBaseDeviceConfigurationSampleEvent.SampleEventCycleTime), OnCycleTimeChanged);
            PropertyHelper.AttachPropertyChangedEvent(PropertyAdapters, propertyContainer, nameof(S71500.Configuration.IBaseDeviceConfigurationSampleEvent.Reduction), OnCycleReductionChanged);

            // hook providing functionality in child classes to derived properties
            OnAttachPropertyAdapters();
         }
      }

      /// <summary>
      ///   Detaches the property adapters from the property changed event.
      /// </summary>
      private void DetachPropertyAdapters()
      {
         PropertyHelper.DetachAllPropertyChangedEvents(PropertyAdapters);
      }

      /// <summary>
      ///   Creates the PLC configuration.
      /// </summary>
      private static ICoreObject DoCreatePlcConfigurationPersistence(ITraceConfigurationReadOnly configuration)
      {
         var plcTargetConfigParentObj = configuration.TraceCoreObject;
         // Transient is false so the created configuration is persisted together with the trace.
         var createParams = new CreateParams() { Transient = false };
         return TracePlcConfigurationData.CreateInstance(plcTargetConfigParentObj.Context, plcTargetConfigParentObj, createParams);
      }

      /// <summary>
      ///   Loads the changed ident related trace device related change information.
      /// </summary>
      /// <param name="ident">The ident.</param>
      private void LoadIdentAfterUpdateBL(IIdent ident)
      {
         foreach (CrossRefLocation refLoc in ident.Locations)
         {
            // Only OB idents are loaded into the sample event. For any other ident type the loop
            // runs without effect.
            if (ident is IOBBlock)
            {
               int changedIdentXRefLocationUid = refLoc.UId;
               Configuration.DeviceConfigurationSampleEvent.LoadIdent(changedIdentXRefLocationUid, ident.RefId);
            }
         }
      }

      /// <summary>
      ///   Adapts the DAT signals and the sample event based on the idents updated caused by merge operation.
      ///   <para />
      ///   This operation is executed in case of idents changed in
      ///   <see cref="OnIdentsMergedWrite" />, but here the locations of the idents
      ///   have to be already merged. Therefore the signals don't have to be reloaded since
      ///   this happened already there. The adaption inside their is basically relevant for idents outside of DAT signals, e.g.
      ///   the surrounding code block.
      /// </summary>
      /// <param name="ident">The ident.</param>
      private void AdaptMergedIdents(IIdent ident)
      {
         // DB idents are skipped because, as stated below, they do not affect the .dat area.
         if (ident is IDBBlock)
         {
            // If an ident of type DB is changed, it has no influence on .dat area,
            // therefore we can do nothing here.
            return;
         }

         // Each cross-reference location is adapted separately, because the signals and the sample
         // event match idents by location UID.
         foreach (CrossRefLocation refLoc in ident.Locations)
         {
            int changedIdentXRefLocationUid = refLoc.UId;

            // DAT signals will be reinitialized and properly reloaded at this time, 
            // the subsequent code just makes sure that everything is ok and up to date.
            foreach (DeviceConfigurationSignal deviceConfSignal in Configuration.Signals)
            {
               ((IIdentAccess)deviceConfSignal).AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
            }

            OnAdaptIdent(ident, changedIdentXRefLocationUid);
         }
      }

      /// <summary>
      ///   Handler if the mnemonic per ident changed.
      ///   Adapts the used idents im DAT signals and the SampleEvent.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
      private void AddressServiceMnemonicChanged(object sender, System.EventArgs e)
      {
         ICommand adaptCommand = CommandProcessor.CreateCommand("TechTrace.UpdateAddressMnemonic", new List<object> { Configuration });
         CommandProcessor.Execute(adaptCommand);
      }

      /// <summary>
      ///   Start ident manager consistency check.
      /// </summary>
      /// <param name="plcConfigurationPersistence">The plc configuration.</param>
      private void SetupIdentManager(ICoreObject plcConfigurationPersistence)
      {
         TechTraceException.ThrowIfNull(plcConfigurationPersistence, "plcConfigurationPersistence");
         m_IdentManager = TraceIdentManagerUtilities.GetIdentManagerBL(plcConfigurationPersistence);
         m_IdentManagerCookie = m_IdentManager.Register();
         m_IdentResolver = new IdentManagerExternalResolver(m_IdentManager);

         m_VatSyntaxCheck.IdentManager = m_IdentManager;
         m_VatSyntaxCheck.FeedbackContext = FeedbackService.CreateFeedbackContext("TechTraceDevice1500");
      }

      /// <summary>
      ///   Was the configuration loaded? Or has to be created?
      /// </summary>
      /// <param name="configuration">The trace configuration.</param>
      /// <param name="readOnly">If <c>true</c> load only if exist.</param>
      /// <param name="plcConfigurationPersistence">The plc configuration.</param>
      /// <returns>Value indicator.</returns>
      private bool ConfigurationExists(ITraceConfigurationReadOnly configuration, bool readOnly, out ICoreObject plcConfigurationPersistence)
      {
         bool configurationExists = true;
         plcConfigurationPersistence = GetPlcConfigurationPersistence(configuration);
         // In read-only mode a missing persistence is not created. The method still returns true
         // with a null persistence, and SetupIdentManager throws on that null unless the trace is
         // empty.
         if (plcConfigurationPersistence == null && !readOnly)
         {
            plcConfigurationPersistence = CreatePlcConfigurationPersistence(configuration);

            configurationExists = false;
         }

         return configurationExists;
      }

      /// <summary>
      ///   Reset the editor environment.
      /// </summary>
      private void ResetEditorEnvironment()
      {
         m_IdentResolver = null;

         // For the new project context is the ident manager null.
         if (m_IdentManager != null)
         {
            // Both cookies are disposed and the fields are cleared, so the same cookies are not
            // disposed again on a later reset.
            m_IdentManagerCookie?.Dispose();
            m_IdentManagerCookie = null;
            this.m_IdentManagerEventDisableCookie?.Dispose();
            this.m_IdentManagerEventDisableCookie = null;
            this.m_IdentManager = null;
         }
      }

      /// <summary>
      ///   Register for ident manager change notification.
      /// </summary>
      private void SignInIdentChangedEvents()
      {
         if (this.m_IdentManager != null)
         {
            this.m_IdentManagerNotificationService = BusinessLogicHelper.GetService<INotificationServiceIdent>(this.m_IdentManager);

            // Each subscription is made only if it is not already held, so repeated sign-ins do
            // not subscribe twice.
            if (m_IdentsMergedWriteNotificationId == null)
            {
               m_IdentsMergedWriteNotificationId = m_IdentManagerNotificationService.SubscribeForIdentsOfParent(NotificationType.Write, IdentChangeTypes.Merged, OnIdentsMergedWrite);
            }

            if (m_IdentsChangedWriteNotificationId == null)
            {
               m_IdentsChangedWriteNotificationId = m_IdentManagerNotificationService.SubscribeForIdentsOfParent(NotificationType.Write, NotificationDescriptions.Configuration1500NotificationChangeTypes, OnIdentsChangedWrite);
            }

            if (m_IdentsChangedUpdateBLNotificationId == null)
            {
               m_IdentsChangedUpdateBLNotificationId = m_IdentManagerNotificationService.SubscribeForIdentsOfParent(NotificationType.UpdateBL, NotificationDescriptions.Configuration1500NotificationChangeTypes, OnIdentsChangedUpdateBL);
            }
         }
      }

      /// <summary>
      ///   Unregister for ident manager change notification.
      /// </summary>
      private void SignOutIdentChangedEvents()
      {
         // Without a notification service no subscription can exist, because SignIn sets the
         // service before it subscribes.
         if (m_IdentManagerNotificationService == null)
         {
            return;
         }

         if (this.m_IdentsMergedWriteNotificationId != null)
         {
            this.m_IdentManagerNotificationService.UnsubscribeNotification(this.m_IdentsMergedWriteNotificationId);
            this.m_IdentsMergedWriteNotificationId.Dispose();
            this.m_IdentsMergedWriteNotificationId = null;
         }

         if (m_IdentsChangedWriteNotificationId != null)
         {
            m_IdentManagerNotificationService.UnsubscribeNotification(m_IdentsChangedWriteNotificationId);
            m_IdentsChangedWriteNotificationId.Dispose();
            m_IdentsChangedWriteNotificationId = null;
         }

         if (m_IdentsChangedUpdateBLNotificationId != null)
         {
            m_IdentManagerNotificationService.UnsubscribeNotification(m_IdentsChangedUpdateBLNotificationId);
            m_IdentsChangedUpdateBLNotificationId.Dispose();
            m_IdentsChangedUpdateBLNotificationId = null;
         }

         this.m_IdentManagerNotificationService = null;
      }

      /// <summary>
      ///   Start the update process for idents coming from ident manager.
      /// </summary>
      private void UpdateIdents()
      {
         IList<IdentCheckResult> identsInvalid = m_IdentManager?.CheckIdents();

         // To trigger the recording settings validation directly.
         bool hasDirtyCycleTimes = Configuration.DeviceConfigurationSampleEvent.HasDirtyCycleTime();

         // Forced CheckAdvanced because of multiselection of recording settings (startup or copy & paste)
         if ((identsInvalid?.Count > 0) || hasDirtyCycleTimes)
         {
            // ReadOnly may have been set by UpdateFinish. It has to be cleared, or the adapt
            // command cannot write the configuration.
            Configuration.ReadOnly = false; // otherwise not writeable.
            var tokens = new PEList<BaseDeviceConfigurationLogic> { this };
            ICommand command = CommandProcessor.CreateCommand("TechTrace.AdaptIdents", tokens);
            command.Arguments.Add("InvalidIdents", identsInvalid);
            // The argument carries a flag as text: "dirty" when cycle times are dirty, otherwise
            // an empty string.
            command.Arguments.Add("HasDirtyCycleTime", hasDirtyCycleTimes ? "dirty" : string.Empty);

            // Command doesn't change recorded data
            command.DisableAutomark();

            CommandProcessor.Execute(command);
         }
      }

      /// <summary>
      ///   Loads NVT values for every signals in the Dat file
      /// </summary>
      private void LoadNvtValues()
      {
         // Iterate overall Dat signals and load Nvt values if any is used
         foreach (DeviceConfigurationSignal signal in Configuration.Signals)
         {
            signal.LoadNvtValues();
         }
      }

      /// <summary>
      ///   Handling of sample event changes.
      /// </summary>
      /// <param name="sender">sender</param>
      /// <param name="e">eventArgs</param>
      private void OnSampleEventChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
         OnHostedPropertyChanged(RecordingSettingsPropertyAdapterId.RecordingSettingsSampleEvent, true, false);
      }

      /// <summary>
      ///   Handling of cycle time changes.
      /// </summary>
      /// <param name="sender">sender</param>
      /// <param name="e">eventArgs</param>
      private void OnCycleTimeChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
         OnHostedPropertyChanged(RecordingSettingsPropertyAdapterId.RecordingSettingsCycleTime, true, false);
      }

      /// <summary>
      ///   Handling of cycle time reduction changes.
      /// </summary>
      /// <param name="sender">sender</param>
      /// <param name="e">eventArgs</param>
      private void OnCycleReductionChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
         OnHostedPropertyChanged(RecordingSettingsPropertyAdapterId.RecordingSettingsCycleReduction, true, false);
      }

      private void UpdateStartByIdentManager()
      {
         UpdateStart();
      }

      /// <summary>
      /// This calls base.UpdateFinish on purpose. The override would run
      /// UpdateIdentsReadConfiguration, which signs out of the ident notifications that are
      /// currently running.
      /// </summary>
      private void UpdateFinishByIdentManager()
      {
         base.UpdateFinish();
      }
      #endregion
   }
}
