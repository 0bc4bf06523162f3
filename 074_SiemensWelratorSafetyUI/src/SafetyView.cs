/*
 * Hosts the failsafe container control as a WinForms editor view for one controller target and
 * ties it to the framework's view lifecycle. OnPostAttach fills the service container and most
 * properties resolve from it on each access. OnSetPayload then reads the failsafe info object,
 * CPU, block filter and editor mode, and OnSetViewFrame registers events before InitializeEditor
 * builds the child controls, find/replace container and captions. The editor state comes from
 * whether the associated PLC is online (online gives ReadOnly, offline gives Edit) and is pushed
 * to the container control whenever it changes. OnClose unregisters the events and disposes the
 * view.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Service;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Logging;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication.Model;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Session;
using Siemens.Automation.UI.Theme;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Enums;
using Siemens.Welrator.PlcLanguages.BlockLogic.Model;
using Siemens.Welrator.PlcLanguages.Interfaces;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Common.Resources;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Config.UI;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Logging;
using Siemens.Welrator.Safety.Interface.Logging.Telemetry;
using Siemens.Welrator.Safety.Interface.UI;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model.FailsafeViewModel;
using Siemens.Welrator.Safety.Model.Utilities;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.CheckingService;
using Siemens.Welrator.Safety.UI.CommandTarget;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.Controls.Config.RouteView;
using Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode;
using Siemens.Welrator.Safety.UI.Layout;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Factory;
using SpecialTypes = Siemens.Welrator.PlcLanguages.BlockLogic.Enums.SpecialTypes;
using RoutingSelectionProvider = global::Siemens.Welrator.Safety.UI.AccessControl.RoutingSelectionProvider;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;
using IApplicationAXMLParameters =
    Siemens.Welrator.HwConfiguration.FHwcn.CoreServices.ApplicationAXML.IApplicationAXMLParameters;


namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyView : ViewService, IViewSessionState, ISafetyView
    {
		/// <summary>
		/// Created in InitializeServices and supplies the child controls, the selected leaf and the
		/// session object; Dispose sets it to null, so later handlers must tolerate null.
		/// </summary>
		private IFailsafeContainerControl m_FailsafeContainerControl;
		/// <summary>
		/// Created in InitializeEditor and handed out by OnGetService for
		/// FindReplaceDataContainerBase; it stays null until the view frame is set.
		/// </summary>
		private FindReplaceDataContainerDefault m_FindReplaceDataContainer;

		/// <summary>
		/// Comes from the payload; its deletion closes the view and it is the browse path for the
		/// editor caption.
		/// </summary>
		private ICoreObject m_FailsafeInfoObject;
		/// <summary>
		/// Created lazily by GetOrCreateRoutingSelectionProvider and disposed and cleared in
		/// OnClose, not in Dispose.
		/// </summary>
		private RoutingSelectionProvider m_RoutingSelectionProvider;

		/// <summary>
		/// Handles from NotificationService subscriptions, kept so UnregisterCoreEvents can cancel
		/// exactly what RegisterCoreEvents subscribed.
		/// </summary>
		private NotificationId m_ChangeControllerTargetNameEvent;
		private NotificationId m_DeleteFailsafeInfoEvent;
		private NotificationId m_DeleteControllerTargetEvent;

		/// <summary>
		/// Set once Dispose has run its cleanup, so both OnClose and repeated Dispose calls skip it
		/// afterwards.
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// Placeholder until OnSetPayload replaces it with the mode derived from the CPU.
		/// </summary>
		private FailsafeEditorMode m_failsafeEditorMode = FailsafeEditorMode.OnlineAndOfflineEditor;
		/// <summary>
		/// Taken from the payload and passed to the container control's constructor; later filters
		/// go through ApplyBlockFilter.
		/// </summary>
		private IFailsafeBlockTableFilter m_BlockFilter;
		/// <summary>
		/// Built in OnPostAttach around the registered document selection command target and
		/// returned for ICommandTarget requests.
		/// </summary>
		private ICommandTarget m_RoutingCommandTarget;

		private IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;

        public FailsafeEditorMode EditorMode
        {
            get
            {
                return m_failsafeEditorMode;
            }
            private set
            {
                m_failsafeEditorMode = value;
            }
        }

        /// <summary>
        /// The private constructor keeps outside code from creating the view with new; all setup
        /// runs through the On... overrides.
        /// </summary>
        private SafetyView()
		{
		}

        /// <summary>
        /// Overrides the state set by InitializeEditorState for the two online-capable modes (e.g.
        /// OnlineEditor with the PLC online gives Online, then ReadOnly) and forces Edit for
        /// OfflineEditor; any other mode, such as the default OnlineAndOfflineEditor, keeps the
        /// earlier state. ResumeLayout(false) resumes without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
		{
            if (EditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc ||
                EditorMode == FailsafeEditorMode.OnlineEditor)
			{
				ChangeEditorState(FOnlineDlc.GetOrCreateFailsafeOnlineService(Cpu).IsAssociatedPlcOnline ? OnlineState.Online : OnlineState.Offline);
            }
            else if(EditorMode == FailsafeEditorMode.OfflineEditor)
			{
				ChangeEditorState(OnlineState.Offline);
			}

			SuspendLayout();

			// Initialize child controls
			InitializeChildControls();

			BackColor = Theme.Color.TabBorder;
			Name = "SafetyView";
			Padding = new Padding(0, 1, 0, 0);
			Size = new Size(538, 528);

            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

			ResumeLayout(false);
		}

		private void InitializeChildControls()
		{
			// Needs InitializeServices to have created the container control first, otherwise this
			// dereferences null.
			foreach (var ctrl in m_FailsafeContainerControl.Controls)
			{
				Controls.Add((Control)ctrl);
			}
		}

		public ICoreObject Cpu { get; private set; }

        public Option<IFCpu> FCpu
        {
			// The as-cast yields null when the device is not an IFCpu, and that null is what gets
			// wrapped.
			get { return Option.AsOption(ProgrammableDevice as IFCpu); }
        }

        public IProgrammableDevice ProgrammableDevice { get; private set; }

        public IRuntimegroupLogic RuntimegroupLogic
        {
			get { return ServiceContainer.Resolve<IRuntimegroupLogic>(); }
        }

        public ICoreObject FailsafeInfoCoreObject
        {
            get
            {
                return m_FailsafeInfoObject;
            }
        }

        public ISafetyUmacUI SafetyUmacUI
        {
            get { return ServiceContainer.Resolve<ISafetyUmacUI>(); }
        }

        public bool IsFastCommissioningActive
        {
            get
            {
				IFCpu cpu;
				// Short-circuit order matters: FProgramSettings is read only after an F-CPU is
				// present and reports that it has program settings.
				return FCpu.IsSome(out cpu) &&  cpu.HasFProgramSettings && cpu.FProgramSettings.FastCommissioningEnabled;
            }
        }

        /// <summary>
        /// Only the two online-capable modes query the online service, which is disposed right
        /// after; every other mode returns Edit without touching it. Example: OnlineEditor with the
        /// PLC online returns ReadOnly.
        /// </summary>
        public EditorState ConvertToEditorState(FailsafeEditorMode failsafeEditorMode)
        {
            EditorState editorState = EditorState.Edit;

            if (failsafeEditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc ||
                failsafeEditorMode == FailsafeEditorMode.OnlineEditor)
            {        
                using (IFailsafeOnlineService failsafeOnlineService = FOnlineDlc.GetOrCreateFailsafeOnlineService(Cpu))
                {
                    editorState = failsafeOnlineService.IsAssociatedPlcOnline ? EditorState.ReadOnly : EditorState.Edit;
                }
            }
       
            return editorState;
        }

        public void UpdatePropertyEnabledOfAllLeaves()
        {
            // Passes the current EditorState to the container control so its leaves can adjust
            // which properties are enabled.
            m_FailsafeContainerControl.UpdateLeaves(EditorState);
        }

		/// <summary>
		/// The order is required: InitializeServices creates the container control that
		/// InitializeComponent adds, and the captions need the payload data and the page frame.
		/// </summary>
		private void InitializeEditor()
		{
			InitializeServices();

			InitializeFindReplaceDataContainer();

			InitializeComponent();
			
			SetEditorShortCaption();

			SetEditorCaption();
		}

		private RoutingSelectionProvider GetOrCreateRoutingSelectionProvider()
		{
            // The first call creates the provider around the current leaf's selection provider;
            // later calls reuse it until OnClose clears it.
            return m_RoutingSelectionProvider ?? (m_RoutingSelectionProvider =
                new RoutingSelectionProvider(SelectedLeaf.LocalSelectionProvider, ServiceContainer.Resolve<ISafetyUmacUI>()));
        }

		private void InitializeServices()
		{
			var factory = ServiceContainer.Resolve<ISafetyViewFactory>();
			// OnlineEventProviderFunc ignores its argument and resolves the provider from the
			// container when called.
			m_FailsafeContainerControl = new FailsafeContainerControl(this, m_BlockFilter, OnlineEventProviderFunc, factory.CreateLeafCreator(this));
			m_FailsafeContainerControl.SelectedLeafChanged += OnSelectedLeafChanged;
			
			// The editor state must be set before Initialize receives it.
			InitializeEditorState();
            m_FailsafeContainerControl.Initialize(EditorState);
        }

        private void OnSelectedLeafChanged(object sender, EventArgs eventArgs)
        {
			// Keeps routed selection pointing at the newly selected leaf and enables find/replace
			// options only if that leaf supports them.
			GetOrCreateRoutingSelectionProvider().ReplaceParentProvider(SelectedLeaf.LocalSelectionProvider);
			ChangeFindReplaceOptions(SelectedLeaf.SupportFindReplaceContainer);
		}

		private void InitializeEditorState()
		{
			// Reads the online state through FailsafeOnlineService, which calls
			// GetOrCreateFailsafeOnlineService for the CPU on each access.
			EditorState = FailsafeOnlineService.IsAssociatedPlcOnline ? EditorState.ReadOnly : EditorState.Edit;
		}

		private void ChangeEditorState(OnlineState onlineState)
		{
			// ConvertOnlineStateToEditorState returns only Edit or ReadOnly, so with it the
			// exception branch is not reached.
			var editorState = ConvertOnlineStateToEditorState(onlineState);
			if (editorState == EditorState.ReadOnly || editorState == EditorState.Edit
				|| editorState == EditorState.ConnectedEdit)
			{
				EditorState = editorState;
			}
			else
			{
				throw new ArgumentException("Unknown EditorState!");
			}
		}

        private void RegisterOnlineEvent()
        {
            // The same condition guards UnregisterOnlineEvent so that every subscribe has a
            // matching unsubscribe; it needs a sibling business-logic context.
            if (EditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc && IsOnlineEventProviderLoadable)
            {
                OnlineEventProvider.SubscribeOnlineStateChangedEvent(Cpu, OnConnectionStateChanged, OnlineEventPriority.Low);
            }
        }

        private void RegisterCoreEvents()
        {
            // Uses NotificationService subscriptions only for the offline editor of an online PLC
            // with a writable core context; the else branch runs for every other mode and also
            // when the context is read-only.
            if (EditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc && !IsCoreContextReadOnly)
            {
				if (Cpu != null && NotificationService != null)
				{
					m_DeleteControllerTargetEvent = NotificationService.SubscribeNotification(NotificationType.Model, ModelChangeTypes.Delete, Cpu, ObjectDeleted);
					m_ChangeControllerTargetNameEvent = NotificationService.SubscribeNotification(NotificationType.Model, ModelChangeTypes.Name, Cpu, ObjectChanged);
				}

				if (m_FailsafeInfoObject != null && NotificationService != null)
				{
					m_DeleteFailsafeInfoEvent = NotificationService.SubscribeNotification(NotificationType.Model, ModelChangeTypes.Delete, m_FailsafeInfoObject, ObjectDeleted);
				}
            }
            else // offline editor
            {
				if (Cpu != null)
				{
					// Explicit casts throw InvalidCastException if the CPU or info object does not
					// implement ICoreObjectEvents.
					var coreObjectEvents = (ICoreObjectEvents)Cpu;
					coreObjectEvents.ObjectDeletedEvent += ObjectDeletedEvent;
					coreObjectEvents.ObjectChangedEvent += ObjectChangedEvent;
				}

				if (m_FailsafeInfoObject != null)
				{
					((ICoreObjectEvents)m_FailsafeInfoObject).ObjectDeletedEvent += ObjectDeletedEvent;
				}
            }
        }

        private void RegisterUmacEvent()
        {
            // Subscribes only when the UMAC UI reports it can be used in this working context,
            // matching UnregisterUmacEvent.
            if (SafetyUmacUI.IsUseableInCurrentWorkingContext())
            {
                SafetyUmacUI.UmacProtectionStateChanged += OnUmacProtectionStateChanged;
            }
        }

        private void ObjectChangedEvent(object sender, ObjectChangedEventArgs e)
        {
            // Only a rename refreshes the caption; other attribute changes are ignored.
            if (e.Attribute == "Name")
                SetEditorShortCaption();
        }

        private void ObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // Deleting the CPU or the failsafe info object closes the view.
            Close();
        }

        private void OnUmacProtectionStateChanged(object sender, UmacProtectionStateChangedEventArgs e)
        {
            // The null-conditional covers events that arrive after Dispose has cleared the
            // container control.
            m_FailsafeContainerControl?.ProjectProtectionChanged(e.IsProjectProtected);
        }

        private void UnregisterOnlineEvent()
        {
            if (EditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc && IsOnlineEventProviderLoadable)
            {
                OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(Cpu, OnConnectionStateChanged);
            }
        }

        private void UnregisterCoreEvents()
        {
            // Mirrors RegisterCoreEvents: the same conditions choose the same mechanism, so the
            // handlers that were attached are the ones removed.
            if (EditorMode == FailsafeEditorMode.OfflineEditorOfOnlinePlc && !IsCoreContextReadOnly)
            {
				NotificationService?.UnsubscribeNotification(m_DeleteControllerTargetEvent);
                NotificationService?.UnsubscribeNotification(m_DeleteFailsafeInfoEvent);
				NotificationService?.UnsubscribeNotification(m_ChangeControllerTargetNameEvent);
            }
            else
			{
				if (Cpu != null)
				{
					var coreObjectEvents = (ICoreObjectEvents)Cpu;
					coreObjectEvents.ObjectDeletedEvent -= ObjectDeletedEvent;
					coreObjectEvents.ObjectChangedEvent -= ObjectChangedEvent;
				}

				if (m_FailsafeInfoObject != null)
				{
					((ICoreObjectEvents)m_FailsafeInfoObject).ObjectDeletedEvent -= ObjectDeletedEvent;
				}
			}
        }

        private void UnregisterUmacEvent()
        {
            if (SafetyUmacUI.IsUseableInCurrentWorkingContext())
            {
                SafetyUmacUI.UmacProtectionStateChanged -= OnUmacProtectionStateChanged;
            }
        }

        private void SetEditorShortCaption()
		{
			 // Builds the tab caption from the "ShortCaption" resource of this type, with the
			 // device name as its argument.
			 EditorPageFrame.ParentFrame.ShortCaption = new MultiLanguageString("ShortCaption", typeof(SafetyView), ProgrammableDevice.Name);
        }

		private void SetEditorCaption()
		{
			// The explicit cast throws InvalidCastException if the info object is not IBrowsable.
			PathNavigator.Create((IBrowsable)m_FailsafeInfoObject);
		}

        private void OnConnectionStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
			// Updates this view's state first, then pushes it to the container control, then
			// refreshes find/replace for the selected leaf; Online gives ReadOnly.
			ChangeEditorState(onlineState);
			m_FailsafeContainerControl.ChangeEditorState(EditorState);
			ChangeFindReplaceOptions(SelectedLeaf.SupportFindReplaceContainer);
        }

		/// <summary>
		/// Model changed event handler (deleted object).
		/// </summary>
		private void ObjectDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
		{
			Close();
		}

		private void Close()
		{
			// Several handlers can fire for one deletion, and the IsClosed check keeps a later
			// call from closing an already closed frame.
			if (ViewFrame != null && !ViewFrame.IsClosed)
			{
				ViewFrame.Close();
			}
		}

		private void ChangeFindReplaceOptions(bool enable)
		{
			// Passes enable as the third argument for these four options only; the other options
			// keep the values set in InitializeFindReplaceDataContainer.
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.FindHighlight, true, enable);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.TypeFilter, true, enable);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.FilterSettings, true, enable);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.VisibleInProxy, true, enable);
		}

        private void FindReplaceDataContainerButtonClicked(object sender, EventArgs e)
        {
            // Find is carried out by the selected leaf, which receives the shared container with
            // its current search settings.
            SelectedLeaf.OnFindReplaceClicked(m_FindReplaceDataContainer);
        }

		private void InitializeFindReplaceDataContainer()
		{
			m_FindReplaceDataContainer = new FindReplaceDataContainerDefault();
			m_FindReplaceDataContainer.ButtonClicked += new ButtonClickedEventHandler(FindReplaceDataContainerButtonClicked);
			// Replace and Replace All are disabled, so this container is used for searching only.
			m_FindReplaceDataContainer.DisabledButtons = FindReplaceDisabledButton.Replace | FindReplaceDisabledButton.ReplaceAll;
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.FilterSettings, true, true);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.CheckOnlineCompare, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.VisibleInProxy, true, true);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ReportExecution, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ExcludeConditions, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.FindHighlight, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ChangeExecution, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.MaintainConditions, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.CheckOfflineOnline, true, false);
			m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.TypeFilter, true, true);

			m_FindReplaceDataContainer.MatchCase = false;
			m_FindReplaceDataContainer.UseWildcards = false;
			m_FindReplaceDataContainer.SearchScope = SearchScope.AllDocuments;
			m_FindReplaceDataContainer.SearchDirection = SearchDirection.DirectionDown;
			// Overrides the third argument of the four options to false, e.g. TypeFilter set to
			// true just above becomes false until a leaf that supports find/replace is selected.
			ChangeFindReplaceOptions(false);
		}

		/// <summary>
		/// Model changed event handler (changed Cpu).
		/// </summary>
		private void ObjectChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
		{
			// Looks only at attributes changed on the CPU: Name refreshes the caption, FwVersion
			// refreshes the add-runtimegroup button when the selected leaf offers one, and all
			// others are ignored.
			foreach (IAttributeChange attribute in changes.GetObjectChanges(Cpu.Id).GetChangedAttributes())
			{
				if (attribute.AttributeName == "Name")
				{
					SetEditorShortCaption();
				}
				else if (attribute.AttributeName == "FwVersion")
				{
					(SelectedLeaf as IAddFailsafeRuntimegroupLeaf)?.UpdateAddNewRuntimegroupButton();
				}
			}
		}

		private EditorState ConvertOnlineStateToEditorState(OnlineState onlineState)
		{
			switch (onlineState)
			{
				case OnlineState.Offline:
					return EditorState.Edit;
				case OnlineState.Online:
					return EditorState.ReadOnly;
				// Any value other than Online, including unknown states, maps to Edit.
				default:
					return EditorState.Edit;
			}
		}
		#region OnEvents

		protected override void OnPostAttach()
        {
            // Defaults to true before OnSetPayload may override it from the payload.
            RestoreSelectedLeaf = true;

            // The service properties resolve from these registrations, so they fail if read before
            // OnPostAttach has run.
            ServiceContainer.Register<IIconService>(Dlcs.IconService);
            ServiceContainer.Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            ServiceContainer.Register<ICoreContext>(Dlcs.CoreContext);
            ServiceContainer.Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            ServiceContainer.Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
            ServiceContainer.Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            ServiceContainer.Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);  
            ServiceContainer.Register<ICommandProcessor>(Dlcs.CommandProcessor);
            ServiceContainer.Register<IFeedbackService>(Dlcs.FeedbackService);
            ServiceContainer.Register<ISettingsService>(Dlcs.SettingsService);
            ServiceContainer.Register<IViewManager>(Dlcs.ViewManager);
            ServiceContainer.Register<ISafetyModeServiceFactory>(Dlcs.SafetyModeServiceFactory);
            ServiceContainer.Register<IEditorScopeEvaluator>(Dlcs.EditorScopeEvaluator);
            ServiceContainer.Register<IFailsafeAttributeChangedProvider>(Dlcs.FEngineDlc);
            ServiceContainer.Register<IFailsafeCoreObjectFactory>(Dlcs.FailsafeCoreObjectFactory);
            ServiceContainer.Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);
            ServiceContainer.Register<IRuntimegroupChangeConsumer>(Dlcs.RuntimegroupChangeConsumer);
			ServiceContainer.Register<ICommandTarget>(Dlcs.DocumentSelectionCommandTarget);
            ServiceContainer.Register<ISafetyUmacUI>(Dlcs.SafetyUmacUIServiceDlc);
            ServiceContainer.Register<ICommunicationPropertyAdapterFactory, CommunicationPropertyAdapterFactory>();
            ServiceContainer.Register<ISafetyViewFactory, SafetyViewFactory>();
            ServiceContainer.Register<IRuntimegroupBlFactory, RuntimegroupBlFactory>();
            ServiceContainer.Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            ServiceContainer.Register<Core.DebugJobService.IFailsafeDebugJobService>("Siemens.Welrator.Safety.Core.DebugJobService.FailsafeDebugJobService");

            NotificationService = BusinessLogicHelper.GetNotificationService(WorkingContext);
            GenericBrowser = BusinessLogicHelper.GetGenericBrowser(WorkingContext);

            // Wraps the ICommandTarget registered above, so it must come after that registration.
            m_RoutingCommandTarget = new RoutingCommandTarget(this, ServiceContainer.Resolve<ICommandTarget>());
        }
        protected override object OnGetService(Type serviceType)
        {
            if (serviceType == typeof(FindReplaceDataContainerBase))
            {
                return m_FindReplaceDataContainer;
            }
            if (serviceType == typeof(ILocalSelectionProvider))
            {
                return GetOrCreateRoutingSelectionProvider();
            }
            if (serviceType == typeof(ICommandTarget))
            {
                return m_RoutingCommandTarget;
            }
            if (serviceType == typeof(IViewFrame))
            {
                return ViewFrame;
            }
            // Types not listed here get null.
            return null;
        }
		protected override void OnClose()
		{
			// Handlers are detached before disposal so no model, online or UMAC event reaches a
			// disposed view.
			UnregisterCoreEvents();
			UnregisterOnlineEvent();
            UnregisterUmacEvent();

			m_RoutingSelectionProvider?.Dispose();
			m_RoutingSelectionProvider = null;

			if (!m_Disposed)
				Dispose(true);
		}
        protected override void OnSetDomainLogic(IViewDomainLogic domainLogic)
        {
            // Each as-cast gives null for a logic that does not implement that interface; a logic
            // implementing both sets both.
            SignatureGridLogic = domainLogic as ISignatureGridLogic;
            ProfiSafeGridLogic = domainLogic as IProfiSafeGridLogic;
        }
		protected override void OnSetPayload(object payload)
		{
			if (payload is SafetyViewPayload == false)
			{
				throw new ArgumentException("The payload must be of type SafetyEditorPayloadObject!");
			}

			var editorPayload = (SafetyViewPayload)payload;

            m_FailsafeInfoObject = editorPayload.FailsafeInfo;
            Cpu = editorPayload.ControllerTarget;
			RestoreSelectedLeaf = editorPayload.RestoreSelectedLeaf;
			m_BlockFilter = editorPayload.BlockFilter;
            // Derived from the CPU, so Cpu must be assigned first; the device created below also
            // depends on it.
            EditorMode = BusinessLogicHelper.GetFailsafeEditorMode(Cpu);

            ProgrammableDevice = FailsafeObjectFactory.Create<IProgrammableDevice>(Cpu);
            // Disposal of the device closes the view; Dispose removes this handler.
            ProgrammableDevice.ObjectDisposed += OnProgrammableDeviceDisposed;
        }

        private void OnProgrammableDeviceDisposed(object sender, EventArgs eventArgs)
        {
            Close();
        }

        protected override void OnSetViewFrame()
		{
			// Relies on the payload already being set, since all three registrations use the CPU
			// or the info object.
			RegisterOnlineEvent();
            RegisterCoreEvents();
            RegisterUmacEvent();

			InitializeEditor();
		}

		#endregion // OnEvents

		#region IViewSessionState Members

		public object GetSession(SessionReason sessionReason)
        {
			// Returns the container's own session object after stamping the reason on it, not a
			// copy.
			var sessionObject = m_FailsafeContainerControl.SessionObject;
			sessionObject.SessionReason = sessionReason;
			return sessionObject;
        }

        public void RestoreSession(object session, SessionReason sessionReason)
        {
            // Set before the type check, so it stays true even when the check throws.
            SessionHasBeenRestored = true;

            var sessionObject = session as SafetyViewSessionObject;
			if (sessionObject == null)
				throw new InvalidOperationException("The session object is not of type SafetyViewSessionObject.");

			// The view's current RestoreSelectedLeaf overrides whatever the stored session
			// carried.
			sessionObject.RestoreSelectedLeaf = RestoreSelectedLeaf;

			m_FailsafeContainerControl.SessionObject = sessionObject;		
		}

        #endregion

		#region Properties

        public ICommandProcessor CommandProcessor 
        {
            get { return ServiceContainer.Resolve<ICommandProcessor>(); }
        }

        public ILibraryVersionService LibraryVersionService
        {
			get { return ServiceContainer.Resolve<ILibraryVersionService>(); }
        }

		/// <summary>
		/// Resolved through the factory on each access.
		/// </summary>
		public ILibraryKnowHow LibraryKnowHow { get { return FailsafeKnowHowFactory.LibraryKnowHow; } }

        /// <summary>
        /// Assigned in OnPostAttach from the working context; event registration checks it for
        /// null.
        /// </summary>
        public INotificationService NotificationService { get; private set; }

        public bool IsCoreContextReadOnly
        {
			get { return ServiceContainer.Resolve<ICoreContext>().IsReadOnly; }
        }

        public IFailsafeObjectFactory FailsafeObjectFactory
        {
			get { return ServiceContainer.Resolve<IFailsafeObjectFactory>(); }
        }

		public IFailsafeCoreObjectFactory FailsafeCoreObjectFactory
		{
			get { return ServiceContainer.Resolve<IFailsafeCoreObjectFactory>(); }
		}

		public IFeedbackService FeedbackService
		{
			get { return ServiceContainer.Resolve<IFeedbackService>(); }
		}

		public IGenericBrowser GenericBrowser { get; private set; }

        public IRuntimegroupChangeConsumer RuntimegroupChangeConsumer
        {
			get { return ServiceContainer.Resolve<IRuntimegroupChangeConsumer>(); }
        }

        public IRuntimegroupBlFactory RuntimegroupBlFactory
        {
	        get { return ServiceContainer.Resolve<IRuntimegroupBlFactory>(); }
        }

        public IFailsafeAttributeChangedProvider FailsafeAttributeChangedProvider
		{
			get { return ServiceContainer.Resolve<IFailsafeAttributeChangedProvider>(); }
		}

        public IFailsafeKnowHowFactory FailsafeKnowHowFactory
        {
			get { return ServiceContainer.Resolve<IFailsafeKnowHowFactory>(); }
        }

        public ISettingsService SettingsService
        {
			get { return ServiceContainer.Resolve<ISettingsService>(); }
        }

        public IViewManager ViewManager
        {
			get { return ServiceContainer.Resolve<IViewManager>(); }
        }

        public ISafetyModeServiceFactory SafetyModeServiceFactory
        {
			get { return ServiceContainer.Resolve<ISafetyModeServiceFactory>(); }
        }
        public IHwcnInfo HwcnInfo
        {
			get { return ServiceContainer.Resolve<IHwcnInfo>(); }
        }

        public IEditorScopeEvaluator EditorScopeEvaluator
        {
			get { return ServiceContainer.Resolve<IEditorScopeEvaluator>(); }
        }

        public ISignatureGridLogic SignatureGridLogic { get; private set; }
        public IProfiSafeGridLogic ProfiSafeGridLogic { get; private set; }

        public IIconService IconService
        {
			get { return ServiceContainer.Resolve<IIconService>(); }
        }

        public IFailsafeOnlineService FailsafeOnlineService
        {
            // Calls GetOrCreateFailsafeOnlineService for the CPU on each access;
            // ConvertToEditorState disposes the instance it obtains this way.
            get { return FOnlineDlc.GetOrCreateFailsafeOnlineService(Cpu); }
        }

        public Core.DebugJobService.IFailsafeDebugJobService FailsafeDebugJobService
        {
            get { return ServiceContainer.Resolve<Core.DebugJobService.IFailsafeDebugJobService>(); }
        }

        public ICommunicationPropertyAdapterFactory PropertyAdapterFactory
        {
            get { return ServiceContainer.Resolve<ICommunicationPropertyAdapterFactory>(); }
        }

        public IOnlineEventProvider OnlineEventProvider
        {
            get { return ServiceContainer.Resolve<IOnlineEventProvider>(); }
        } 

        public IFOnlineDlc FOnlineDlc 
        {
            get { return ServiceContainer.Resolve<IFOnlineDlc>(); }
        }

        public IFastCommissioningModeChangedNotificator FastCommissioningModeChangedNotificator
        {
            get
            {
				// Chosen on first access and then fixed: an F-CPU gets a notificator bound to its
				// program settings, any other device gets the lifelist proxy; Dispose releases
				// whichever one was created.
				return m_FastCommissioningModeChangedNotificator ?? (m_FastCommissioningModeChangedNotificator =
					FCpu.IsSome(out var cpu) ?  new FastCommissioningModeChangedNotificator(cpu.FProgramSettings)
						: (IFastCommissioningModeChangedNotificator)new FastCommissioningModeChangedNotificatorLifelistProxy());
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Closure")] 
        private Func<ICoreObject, IOnlineEventProvider> OnlineEventProviderFunc
        {
            // The lambda ignores the core object and resolves the provider when it is invoked, not
            // when the delegate is created.
            get { return (co => OnlineEventProvider); }
        }

        private bool IsOnlineEventProviderLoadable
        {
            // True only when the working context has a sibling in the business-logic context; both
            // online event registration and unregistration require it.
            get { return WorkingContext.SiblingInBusinessLogicContext != null; }
        }

        #endregion // Properties

        #region IReestablishSessionState Members

        public void UpdateSessionState(SafetyViewSessionObject sessionObject)
        {
            // Goes through RestoreSession with SessionReason.Restore, so the same type check and
            // RestoreSelectedLeaf override apply.
            RestoreSession(sessionObject, SessionReason.Restore);
        }

        #endregion

        #region ILeafManager Members

        public bool SessionHasBeenRestored { get; private set; }

		public IFailsafeLeaf SelectedLeaf
		{
			// Reads through the container control, so it fails before InitializeServices and after
			// Dispose.
			get { return m_FailsafeContainerControl.SelectedLeaf; }
		}

        public bool SelectRuntimegroupLeaf(IFRuntimegroup runtimegroup)
        {
            return m_FailsafeContainerControl.SelectRuntimeGroup(runtimegroup);
        }

        public void SelectCommonLeaf(Siemens.Welrator.Safety.Interface.FailsafeLeaf failsafeLeaf)
        {
            m_FailsafeContainerControl.SelectCommonLeaf(failsafeLeaf);
        }

        #endregion

        #region ISafetyView

        public EditorState EditorState
		{
			// Stored on the editor frame rather than in a field, so the frame is the single source
			// of the state.
			get { return EditorFrame.EditorState; }
			set { EditorFrame.EditorState = value; }
		}

        public bool RestoreSelectedLeaf { get; set; }

		public void ApplyBlockFilter(IFailsafeBlockTableFilter filterObject)
		{
			m_FailsafeContainerControl.ApplyBlockFilter(filterObject);
		}

        public bool CanReplaceEditor
        {
            // Always true.
            get { return true; }
        }
		#endregion // ISafetyView

		#region Dispose pattern

		/// <summary>
		/// Releases the control, the device hook and the notificator only once, guarded by
		/// m_Disposed. The base dispose always runs, even if a step throws.
		/// m_FindReplaceDataContainer is set in InitializeEditor, so disposing before the view
		/// frame is set finds it still null and skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && !m_Disposed)
				{
                    if (m_FailsafeContainerControl != null)
                    {
                        // Detached before disposing so the container cannot call back into this
                        // view during or after its own disposal.
                        m_FailsafeContainerControl.SelectedLeafChanged -= OnSelectedLeafChanged;
                        m_FailsafeContainerControl.Dispose();
                        m_FailsafeContainerControl = null;
                    }

                    if(ProgrammableDevice != null)
                    {
                        ProgrammableDevice.ObjectDisposed -= OnProgrammableDeviceDisposed;
                    }
                    
                    (m_FastCommissioningModeChangedNotificator as IDisposable)?.Dispose();
                    m_FastCommissioningModeChangedNotificator = null;

                    // Null when Dispose runs before InitializeEditor.
                    if (m_FindReplaceDataContainer != null)
                    {
                        m_FindReplaceDataContainer.ButtonClicked -= FindReplaceDataContainerButtonClicked;
                    }

                    m_Disposed = true;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion // Dispose pattern
	}
}
