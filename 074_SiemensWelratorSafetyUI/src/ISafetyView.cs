using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.DebugJobService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Factory;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Interface for fail safe editor view.
	/// </summary>
	internal interface ISafetyView : IView
	{
		/// <summary>
		/// Gets a value indicating whether the session has been restored.
		/// </summary>
		bool SessionHasBeenRestored { get; }

		/// <summary>
		/// Gets or sets the current editor state.
		/// </summary>
		/// <value>The current editor state.</value>
		EditorState EditorState { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [restore selected item].
		/// </summary>
		/// <value><c>true</c> if [restore selected item]; otherwise, <c>false</c>.</value>
		bool RestoreSelectedLeaf { get; set; }

		/// <summary>
		/// is the cpu
		/// </summary>
		ICoreObject Cpu { get; }

		/// <summary>
		/// Gets the FailSafe CPU.
		/// </summary>
		Option<IFCpu> FCpu { get; }

		/// <summary>
		/// Programmable device
		/// </summary>
		IProgrammableDevice ProgrammableDevice { get; }

		/// <summary>
		/// Gets the runtime group logic
		/// </summary>
		IRuntimegroupLogic RuntimegroupLogic { get; }

		/// <summary>
		/// Gets the notification service.
		/// </summary>
		INotificationService NotificationService { get; }

		/// <summary>
		/// Gets the library version manager.
		/// </summary>
		ILibraryVersionService LibraryVersionService { get; }

		/// <summary>
		/// Gets the library knowhow for the whole failsafe lib.
		/// </summary>
		ILibraryKnowHow LibraryKnowHow { get; }

		/// <summary>
		/// Gets the command processor.
		/// </summary>
		ICommandProcessor CommandProcessor { get; }

		/// <summary>
		/// Gets the selected leaf control.
		/// </summary>
		IFailsafeLeaf SelectedLeaf { get; }

		/// <summary>
		/// Gets the online event provider.
		/// </summary>
		/// <value>The online event provider.</value>
		IOnlineEventProvider OnlineEventProvider { get; }

		/// <summary>
		/// Gets the failsafe challenge response interface.
		/// </summary>
		/// <value>The failsafe challenge response.</value>
		IFOnlineDlc FOnlineDlc { get; }

		/// <summary>
		/// Property to know that the CoreContext of the associated ProductionDetailView is readonly.
		/// </summary>
		/// <value><c>true</c> if the associated ProductionDetailView DataContext is readonly; otherwise, <c>false</c>.</value>
		bool IsCoreContextReadOnly { get; }

		/// <summary>
		/// Gets the failsafe core object factory.
		/// </summary>
		/// <value>The failsafe core object factory.</value>
		IFailsafeCoreObjectFactory FailsafeCoreObjectFactory { get; }

		/// <summary>
		/// The working context the view is attached to.
		/// </summary>
		IWorkingContext WorkingContext { get; }

		/// <summary>
		/// The object factory, kept separate from FailsafeCoreObjectFactory.
		/// </summary>
		IFailsafeObjectFactory FailsafeObjectFactory { get; }

		/// <summary>
		/// Gets the feedback service.
		/// </summary>
		IFeedbackService FeedbackService { get; }
		
		/// <summary>
		/// Generic browser. Needed for firmware compatibility check dialog.
		/// </summary>
		IGenericBrowser GenericBrowser { get; }

		/// <summary>
		/// Gets the runtimegroup change provide.
		/// </summary>
		IRuntimegroupChangeConsumer RuntimegroupChangeConsumer { get; }

		/// <summary>
		/// Gets the runtimegroup BL factory.
		/// </summary>
		IRuntimegroupBlFactory RuntimegroupBlFactory { get; }

		/// <summary>
		/// Gets the failsafe attribute changed event provider.
		/// </summary>
		IFailsafeAttributeChangedProvider FailsafeAttributeChangedProvider { get; }

		/// <summary>
		/// Gets the failsafe knowh how factory.
		/// </summary>
		IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

		/// <summary>
		/// Gets the settings service.
		/// </summary>
		ISettingsService SettingsService { get; }

		/// <summary>
		/// The view manager the safety view uses.
		/// </summary>
		IViewManager ViewManager { get; }

		/// <summary>
		/// Gets the safety mode service factory.
		/// </summary>
		/// <value>The safety mode service factory.</value>
		ISafetyModeServiceFactory SafetyModeServiceFactory { get; }

		/// <summary>
		/// Exposes information about the hardware of the TIA project.
		/// </summary>
		/// <value>The hardware configuration information.</value>
		IHwcnInfo HwcnInfo { get; }

		/// <summary>
		/// Evaluate the EditorScope type of the currently selected core object.
		/// </summary>
		/// <value>The type of the editor view scope.</value>
		IEditorScopeEvaluator EditorScopeEvaluator { get; }

		/// <summary>
		/// Gets the failsafe editor mode.
		/// </summary>
		FailsafeEditorMode EditorMode { get; }

		/// <summary>
		/// Gets the ISignatureGridLogic implementation.
		/// </summary>
		ISignatureGridLogic SignatureGridLogic { get; }

		/// <summary>
		/// Gets the IProfiSafeGridLogic implementation.
		/// </summary>
		IProfiSafeGridLogic ProfiSafeGridLogic { get; }

		/// <summary>
		/// Gets the icon service.
		/// </summary>
		IIconService IconService { get; }

		/// <summary>
		/// Gets the failsafe online services interface.
		/// </summary>
		IFailsafeOnlineService FailsafeOnlineService { get; }

		/// <summary>
		/// Gets the communication property adapter factory
		/// </summary>
		ICommunicationPropertyAdapterFactory PropertyAdapterFactory { get; }

		/// <summary>
		/// Gets the debug job service
		/// </summary>
		IFailsafeDebugJobService FailsafeDebugJobService { get; }

		/// <summary>
		/// Gets the fast commissioning mode notificator.
		/// </summary>
		IFastCommissioningModeChangedNotificator FastCommissioningModeChangedNotificator { get; }

		/// <summary>
		/// Updates the state of the session relevant items.
		/// </summary>
		/// <param name="sessionObject">The object to be serialized.</param>
		void UpdateSessionState(SafetyViewSessionObject sessionObject);

		/// <summary>
		/// Selects the safety runtimegroup leaf.
		/// </summary>
		/// <param name="runtimegroup">The runtimegroup.</param>
		bool SelectRuntimegroupLeaf(IFRuntimegroup runtimegroup);

		/// <summary>
		/// Selects common failsafe leaf.
		/// </summary>
		/// <param name="failsafeLeaf">The failsafe leaf.</param>
		void SelectCommonLeaf(FailsafeLeaf failsafeLeaf);

		/// <summary>
		/// Applies the block filter.
		/// </summary>
		/// <param name="filterObject">The filter object.</param>
		void ApplyBlockFilter(IFailsafeBlockTableFilter filterObject);

		/// <summary>
		/// (Helper method) convert the given editor mode in a <see cref="EditorState"/>.
		/// </summary>
		/// <param name="failsafeEditorMode">Represents the current safety editor mode.</param>
		/// <returns>A valid <see cref="EditorState"/> value.</returns>
		EditorState ConvertToEditorState(FailsafeEditorMode failsafeEditorMode);

		/// <summary>
		/// Gets the failsafe info core object (e.g. cpu, station or sdb).
		/// The same as ControllerTargetOfFailsafeInfo in the signature or profisafe grid logic.
		/// </summary>
		ICoreObject FailsafeInfoCoreObject { get; }

		/// <summary>
		/// Gets the user management and access interface.
		/// </summary>
		ISafetyUmacUI SafetyUmacUI { get; }

		/// <summary>
		/// Is fast commissioning mode enabled
		/// </summary>
		/// <value>true if fast commissioning mode is enabled; otherwise false</value>
		bool IsFastCommissioningActive { get; }

		/// <summary>
		/// Updates the enabled state of the custom properties of the failsafe tools group and the main safety based on
		/// several properties e.g. editor mode or know how property value.
		/// </summary>
		void UpdatePropertyEnabledOfAllLeaves();
	}
}
