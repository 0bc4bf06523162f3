/*
 * Collects service identifier strings. Those for services of this editor are built by putting
 * ProductInfo.DlcServiceIdPrefix in front of a dotted path, and those of the surrounding platform
 * are written out in full. Every member is a readonly or const string, so no value can change
 * after the type is initialized. The prefixed fields rely on static initializers running in
 * declaration order, which is why the private prefix field comes first.
 */
namespace Siemens.TechTrace.Editor.Common
{
    /// <summary>
    /// Static, so it is never instantiated; callers read its fields directly.
    /// </summary>
    internal static class DlcServiceId
    {
        /// <summary>
        ///  Defines a prefix for services implemented within this DLC
        /// </summary>
        static readonly string DlcServiceIdPrefix = ProductInfo.DlcServiceIdPrefix;

        /// <summary>
        /// Provides methods for notifying/ receiving notifications for core object changes.
        /// </summary>
        public static readonly string DlcCoreObjectNotifier = DlcServiceIdPrefix + "Common.ObjectFrame.CoreObjectNotifier";

        /// <summary>
        /// Provides methods to edit the properties of a trace.
        /// </summary>
        public static readonly string DlcCoreTrace = DlcServiceIdPrefix + "UserInterface.BusinessLogic.Model.CoreTrace";

        /// <summary>
        /// Provides methods to maintain TechTrace core signal objects.
        /// </summary>
        public static readonly string DlcCoreSignalResolver = DlcServiceIdPrefix + "UserInterface.BusinessLogic.Model.CoreSignalResolver";

        /// <summary>
        /// Provides methods to create/delete CoreSignalContainer-objects for TechTrace.
        /// </summary>
        public static readonly string DlcSignalContainerFactory = DlcServiceIdPrefix + "UserInterface.BusinessLogic.ViewModel.Presentation.SignalContainerFactory";

        /// <summary>
        /// Provides methods for manipulating signals in presenter window.
        /// </summary>
        public static readonly string DlcPresenterLogic = DlcServiceIdPrefix + "UserInterface.BusinessLogic.ViewModel.Presentation.PresenterLogic";

        /// <summary>
        /// Provides handling methods of commands for the handler window.
        /// </summary>
        public static readonly string DlcHandlerLogic = DlcServiceIdPrefix + "UserInterface.BusinessLogic.ViewModel.Handling.HandlerLogic";

        /// <summary>
        /// Provides methods to define and deploy traces and measurements.
        /// </summary>
        public static readonly string DlcTraceDeviceService = DlcServiceIdPrefix + "UserInterface.BusinessLogic.ViewModel.TraceManagement.TraceDeviceService";
        /// <summary>
        /// This differs from DlcTraceDeviceService only in the path before the type name ("Devices"
        /// instead of "ViewModel.TraceManagement"). The two identifiers are therefore distinct,
        /// even though both end in "TraceDeviceService". With the ProductInfo prefix the value is
        /// "Siemens.TechTrace.Editor.UserInterface.BusinessLogic.Devices.TraceDeviceService".
        /// </summary>
        public static readonly string DlcTraceDeviceServiceNew = DlcServiceIdPrefix + "UserInterface.BusinessLogic.Devices.TraceDeviceService";

        /// <summary>
        /// Provides methods for device strategy
        /// </summary>
        public static readonly string GenericDeviceStrategy = DlcServiceIdPrefix + "UserInterface.BusinessLogic.GenericStrategy.GenericDeviceStrategy";
        /// <summary>
        /// Provides methods for signal filter strategy for time signals
        /// </summary>
        public static readonly string DlcTimeSignalFilterStrategy = DlcServiceIdPrefix + "UserInterface.BusinessLogic.SignalFilter.TimeSignalFilterStrategy";
        /// <summary>
        /// Provides methods for signal filter strategy for FFT signals
        /// </summary>
        public static readonly string DlcFftSignalFilterStrategy = DlcServiceIdPrefix + "UserInterface.BusinessLogic.SignalFilter.FftSignalFilterStrategy";
        /// <summary>
        /// Provides methods for signal filter strategy for Bode signals
        /// </summary>
        public static readonly string DlcBodeSignalFilterStrategy = DlcServiceIdPrefix + "UserInterface.BusinessLogic.SignalFilter.BodeSignalFilterStrategy";
        /// <summary>
        /// Provides methods for signal filter strategy for independent signals
        /// </summary>
        public static readonly string DlcIndependentSignalFilterStrategy = DlcServiceIdPrefix + "UserInterface.BusinessLogic.SignalFilter.IndependentSignalFilterStrategy";

        /// <summary>
        /// Provides methods to handle error exceptions.
        /// </summary>
        public static readonly string DlcErrorHandlingProvider = DlcServiceIdPrefix + "UserInterface.BusinessLogic.MessageBox.ErrorHandlingProvider";

        /// <summary>
        /// Traced through ProductInfo, this is
        /// "Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService.CoreNotificationsOffline".
        /// Static initializers run in textual order, so a prefixed field placed above
        /// DlcServiceIdPrefix would read it as null and lose the prefix.
        /// </summary>
        public static readonly string DlcCoreNotificationsOffline = DlcServiceIdPrefix + "Common.ObjectFrame.NotificationService.CoreNotificationsOffline";

        /// <summary>
        /// This shares every segment with DlcCoreNotificationsOffline except the last, so a rename
        /// of either must keep the two apart.
        /// </summary>
        public static readonly string DlcCoreNotificationsOnline = DlcServiceIdPrefix + "Common.ObjectFrame.NotificationService.CoreNotificationsOnline";

        /// <summary>
        /// This is the last identifier built from the editor's prefix. Changing
        /// ProductInfo.ProductName changes this field and every field above it, while the literal
        /// identifiers below stay the same.
        /// </summary>
        public static readonly string ProjectService = DlcServiceIdPrefix + "Common.Service.ProjectService";

        /// <summary>
        /// This is the only const member. Its value is a compile-time literal, so it can appear in
        /// attribute arguments, switch labels and other constant expressions, which the static
        /// readonly fields do not allow. The compiler copies the value into each place that uses
        /// it.
        /// </summary>
        public const string UmacAccessControlCheckFacade = "Siemens.Automation.Umac.Impl.BL.AccessControl.Authorization.UmacAccessControlCheckFacade";

        /// <summary>
        /// From here on, each identifier is a complete literal that does not depend on ProductInfo.
        /// Only the exact text counts, so a typo gives a different identifier rather than a compile
        /// error.
        /// </summary>
        public static readonly string ViewManager = "Siemens.Automation.FrameApplication.ViewManager";

        public static readonly string WindowManager = "Siemens.Automation.FrameApplication.WindowManager";

        public static readonly string ActiveViewService = "Siemens.Automation.FrameApplication.ActiveViewService";

        public static readonly string ActiveEditorService = "Siemens.Automation.FrameApplication.ActiveEditorService";

        public static readonly string ProjectLanguages = "Siemens.Automation.FrameApplication.Localization.ProjectLanguages";

        public static readonly string StatusBar = "Siemens.Automation.FrameApplication.StatusBar";

        public static readonly string MenuService = "Siemens.Automation.FrameApplication.Menu.MenuService";

        public static readonly string ConnectionService = "Siemens.Automation.DomainServices.ConnectionService";

        public static readonly string OnlineService = "Siemens.Automation.DomainServices.OnlineService";

        public static readonly string DataTypeService = "Siemens.Automation.DomainServices.DataTypeService";

        public static readonly string ElementaryDataTypeService = "Siemens.Automation.DomainServices.ElementaryDataTypeService";

        public static readonly string EnumTypeService = "Siemens.Automation.DomainServices.CommonTypeSystem.EnumTypeService";

        public static readonly string TagService = "Siemens.Automation.DomainServices.TagService";

        public static readonly string FolderService = "Siemens.Automation.DomainServices.FolderService";

        public static readonly string OnlineTreeService = "Siemens.Automation.DomainServices.OnlineTreeService";

        public static readonly string ThreadSynchronizer = "Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer";

        public static readonly string EventService = "Siemens.Automation.Basics.Events.EventService";

        public static readonly string BulkService = "Siemens.Automation.Basics.BulkService";

        public static readonly string UndoManager = "Siemens.Automation.CommonServices.UndoManager";

        public static readonly string CommandDefinitionProvider = "Siemens.Automation.CommonServices.CommandDefinitionProvider";

        public static readonly string SettingsService = "Siemens.Automation.CommonServices.SettingsService";

        public static readonly string GenericBrowser = "Siemens.Automation.CommonServices.GenericBrowser";

        public static readonly string CommandRouter = "Siemens.Automation.CommonServices.CommandRouter";

        public static readonly string CommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";

        public static readonly string ProjectManager = "Siemens.Automation.CommonServices.ProjectManager";

        public static readonly string SelectionProvider = "Siemens.Automation.CommonServices.SelectionProvider";

        public static readonly string ReleaseManagementService = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";

        public static readonly string PackageContainerService = "Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService";

        /// <summary>
        /// The field name leaves out the "ServicePack" part that the last segment of the string
        /// carries. Code using the field gets the full string, so the identifier's text cannot be
        /// inferred from the name.
        /// </summary>
        public static readonly string ProjectCompatibilityService = "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService";

        public static readonly string FeedbackService = "Siemens.Automation.CommonServices.FeedbackService";

        /// <summary>
        /// The final segment repeats the one before it, giving "ProgressService.ProgressService".
        /// The repetition is part of the identifier.
        /// </summary>
        public static readonly string ProgressService = "Siemens.Automation.CommonServices.ProgressService.ProgressService";

        /// <summary>
        /// Here the last segment is "Clipboard", not the field name.
        /// </summary>
        public static readonly string ClipboardService = "Siemens.Automation.CommonServices.ClipboardService.Clipboard";

        public static readonly string CoreContext = "Siemens.Automation.ObjectFrame.CoreContext";

        public static readonly string CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";

        public static readonly string NameService = "Siemens.Automation.ObjectFrame.NameService";

        /// <summary>
        /// This literal has only three dotted segments, and the last one is the plural
        /// "AlarmServices" while the field is named AlarmService.
        /// </summary>
        public static readonly string AlarmService = "Siemens.Simatic.AlarmServices";

        /// <summary>
        /// Here the field name matches the last segment of the string, including its "Dlc" suffix.
        /// </summary>
        public static readonly string HelpProviderManagerDlc = "Siemens.Automation.OnlineHelp.HelpProviderManagerDlc";

        /// <summary>
        /// The root of this literal is "Siemens.Simatic.PlcLanguages" rather than the
        /// "Siemens.Automation" root that most literals here use.
        /// </summary>
        public static readonly string IntellisenseSupportFactory = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Intellisense.IntellisenseSupportFactory";

        public static readonly string SWTargetResolver = "Siemens.Automation.DomainServices.SWTargetResolver";

        /// <summary>
        /// Like AlarmService and IntellisenseSupportFactory, this literal starts with
        /// "Siemens.Simatic" rather than "Siemens.Automation".
        /// </summary>
        public static readonly string HSystemInformation = "Siemens.Simatic.HwConfiguration.BusinessLogic.HSystemInformation";
    }
}
