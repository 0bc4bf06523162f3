/*
 * Drives the property pages of a decentral network interface submodule: it edits the XML dialog
 * template before display, creates property adapters that bind each control to getters, setters
 * and validators, and forwards user edits to business-logic wrappers. Construction only builds the
 * control-id-to-resource maps. The framework then prepares the XML (PrepareXmlTemplate,
 * GetXmlDialogContainingNode, ConstructXmlDialogContainingNode, FillNodeInfo), calls
 * OnDialogInitialized to hook model events, and calls CreatePropertyAdaptersForPage once per page
 * (IO cycle, interface options, media redundancy). Control callbacks attach tooltips, error
 * providers and the module-granular grid. In the PISD use case the IO cycle page is cloned once
 * per assigned connector, and ForeachAssignedConnector fans every cycle-time operation out to the
 * matching suffixed control ids. OnDialogDestroy calls Dispose, which removes the handlers and
 * releases the wrappers, grid and providers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Button = Siemens.Automation.UI.Controls.Button;
using Siemens.Automation.UI.Controls.Grid.GridView;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.UI;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using LinkClickedEventArgs = Siemens.Automation.UI.Controls.LinkClickedEventArgs;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Dialog Contract
    /// </summary>
    internal class PnIOIFDecentralPvc : PropertyViewControllerBase, IDisposable
    {
        #region Constants

        /// <summary>
        /// Frame manager identifier that OnMrpSettingsButtonPressed passes to
        /// GeneralUtilities.GotoSection when it jumps to the MRP domain section of the subnet.
        /// </summary>
        private const string m_IdFrameGroupManager = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";
        /// <summary>
        /// Tree anchor ids compared against anchorId in the FillNodeInfo switch; each one selects
        /// which tree hierarchy node is rewritten and returned.
        /// </summary>
        protected internal const string m_TreeNodeIdRealtimeSettings    = "ParameterRealtimeSettingsMenu";
        internal              const string m_TreeNodeIdInterfaceOptions = "ParameterInterfaceOptionsMenu";

        /// <summary>
        /// Page and section names as they appear in the XML dialog. CreatePropertyAdaptersForPage
        /// compares pageId against them to decide which adapters to build.
        /// </summary>
        protected internal const string m_SectionIdRealtimeSettings  = "sec_RealtimeSettingsHeader";
        internal              const string m_SectionIdInterfaceOptions = "sec_InterfaceOptionsHeader";
        internal              const string m_SectionIdIoCycle          = "sec_IoCycleHeader";
        /// <summary>
        /// Prefix for the per-connector IO cycle pages made in SplitIoCyclePageDueToPisdUseCase.
        /// Each page name is this prefix plus "_" and the connector id, and
        /// CreatePropertyAdaptersForPage recognises those pages with StartsWith.
        /// </summary>
        private               const string m_SectionIdPlcIoCycle       = "sec_PlcIoCycleHeader";

        /// <summary>
        /// Sections that are removed from the shared IO cycle page when it is split per connector,
        /// so update time and watchdog settings appear only on the per-connector copies.
        /// </summary>
        protected const string m_SectionIdUpdateTime = "sec_UpdateTime";
        protected const string m_SectionIdWatchdog   = "sec_Watchdog";

        /// <summary>
        /// Section of the IE/PB link variant of the IO cycle page; FillNodeInfo drops its tree node
        /// unless IsIePbLink returns true.
        /// </summary>
        protected internal const string m_SectionIdIoCycleIePbLink = "sec_IoCycleIePbLinkHeader";
        protected internal const string m_SectionIdSynchronization = "sec_SynchronizationHeader";
        protected internal const string m_SectionIdMediaRedundancy = "sec_MediaRedundancyHeader";
        protected internal const string m_TreeNodeIdMediaRedundancy = "ParameterMediaRedundancyMenu";
        /// <summary>
        /// Second anchor that FillNodeInfo handles exactly like m_TreeNodeIdRealtimeSettings,
        /// through a shared case label.
        /// </summary>
        internal const string s_TreeNodeIDeviceRealtimeSettings = "IDeviceRealTimeSettings_Anchor";

        /// <summary>
        /// Mask of the engineering system states in which no message box is shown.
        /// </summary>
        private const int m_EngineeringSystemStateMask = 127;
        #endregion Constants

        #region Fields

        /// <summary>
        /// Resource entry for unit 'millisecond'.
        /// </summary>
        private const string m_HeadingMilliSeconds = "Heading_MilliSeconds";

        /// <summary>
        /// Used to differentiate controls based on connectors, which must be handled separately.
        /// </summary>
        private static readonly string[] s_ConnectorSpecificProperties = new[]
        {
            "AutomaticUpdateTimeRadioButton",
            "AdjustableUpdateTimeRadioButton",
            "AdjustableUpdateTimeComboBox",
            "FactorDepUpdateTimeCheckBox",
            "WatchdogFactorComboBox",
            "WatchdogTextBox"
        };

        /// <summary>
        /// Lookup tables from prefixed control id to resource key, read by
        /// DescriptionProviderTemplate to build undo descriptions. The keys include ControlPrefix,
        /// so each instance fills its own tables in the constructor.
        /// </summary>
        private IDictionary<string, string> s_MediaRedundancy;
        private IDictionary<string, string> s_DeviceInterfaceOptions;
        private IDictionary<string, string> s_IOCycle;

        /// <summary>
        /// Helper that removes the optional-device checkbox from the template when it is not
        /// supported, and that adds its property adapter on the interface options page.
        /// </summary>
        private OptionalDeviceGUIDecentral m_OptionalDeviceGUIDecentral;

        /// <summary>
        /// Callback target ids that GetClientCallbacks registers for this instance.
        /// </summary>
        private const string s_RingPort1ComboBoxTargetID = "RingPort1ComboBoxTargetID";
        private const string s_RingPort2ComboBoxTargetID = "RingPort2ComboBoxTargetID";
        /// <summary>
        /// Unprefixed grid container id. IdModuleGranularGrid adds ControlPrefix, and the PISD path
        /// in ConstructXmlDialogContainingNode also appends a connector suffix.
        /// </summary>
        private const string s_IdModuleGranularGrid      = "ModuleGranularContainer";

        /// <summary>
        /// Update time controls handed in by the callbacks. Each one carries an error provider
        /// registered in UpdateTimeCallBack, which must be unregistered when the control is
        /// replaced and in Dispose.
        /// </summary>
        private Control       m_UpdateTimeTextBox;
        private Control       m_UpdateTimeComboBox;
        /// <summary>
        /// Backing field for BLWrapper. It is created on first access and disposed in Dispose.
        /// </summary>
        private IPnIOIFDecentralBLWrapper m_PnIOIFDecentralBLWrapper;

        /// <summary>
        /// Set by SetHandlerAdjustableUpdateTimeComboBox just before it writes an update time. The
        /// next non-automatic OnReductionRatioChanged then skips re-initialising that value, and
        /// clears the flag again.
        /// </summary>
        private bool m_SuppressInitUpdateTime;

        /// <summary>
        /// Guard that keeps RegisterIrtEventHandlers to a single registration per instance, even
        /// though every IO cycle page creation calls it.
        /// </summary>
        private bool m_EventsAreRegistered;

        /// <summary>
        /// Tooltip objects keyed by control name. RingPortComboBoxCallBack adds entries and
        /// OnControlDisposed removes them.
        /// </summary>
        private readonly Dictionary<string, ToolTipInfo> m_ToolTipsInfo;

        /// <summary>
        /// Button captured by MrpSettingsButtonCallback; its Click event opens the MRP domain
        /// section.
        /// </summary>
        private Button m_MrpSettingsButton;
        private IServiceProvider m_ViewContext;

        private bool m_IsDisposed;
        /// <summary>
        /// Only read in FillNodeInfo. When true, the media redundancy anchor is resolved by the
        /// base class instead of this class.
        /// </summary>
        private bool m_IsMultipleMRPSupported;

        /// <summary>
        /// Help provider used for link clicks. Tooltip and error-rollout requests create it afresh
        /// each time, dispose it and reset it to null.
        /// </summary>
        private Siemens.Automation.OnlineHelp.ITipInfoProvider m_ToolTipInfoProvider;

        /// <summary>
        /// Module-granular grid. It is created only by ModuleGranularContainerCallback, and only
        /// while the IO device is in a per-module update time mode.
        /// </summary>
        private Siemens.Automation.UI.Controls.Grid.IGrid                   m_SubmoduleGranularGrid;
        private ModuleGranularGridViewData                                  m_SubmoduleGranularViewData;

        /// <summary>
        /// Tip info provider used by the module granular grid.
        /// </summary>
        private Siemens.Automation.OnlineHelp.ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Represents the interface IO-Device-Submodule for wich the property view shows the properties
        ///  </summary>
        private IConfigBase m_Interface;

        /// <summary>
        /// Represents the Profinet node (in case of a non-4.0 interface) for wich the property view shows the properties
        ///  </summary>
        private IConfigBase m_node;

        /// <summary>
        /// Disposed in Dispose together with the other owned resources.
        /// </summary>
        private ServiceContainer m_ServiceContainer = new ServiceContainer();
        #endregion

        #region Control Ids

        #region Properties on Cycle Time Settings Page

        /// <summary>
        /// Gets a value indicating the automatic update time radio button id.
        /// </summary>
        internal string IdAutomaticUpdateTimeRadioButton => ControlPrefix + "AutomaticUpdateTimeRadioButton";

        /// <summary>
        /// Gets a value indicating the module granular radio button id.
        /// </summary>
        private string IdSetModuleGranularRadioButton => ControlPrefix + "SetModuleGranularRadioButton";

        /// <summary>
        /// Gets a value indicating <see cref="ModuleGranularGrid"/> id.
        /// </summary>
        private string IdModuleGranularGrid => ControlPrefix + s_IdModuleGranularGrid;

        /// <summary>
        /// Gets a value indicating the adjustable update time radio button id.
        /// </summary>
        private string IdAdjustableUpdateTimeRadioButton => ControlPrefix + "AdjustableUpdateTimeRadioButton";

        /// <summary>
        /// Gets a value indicating the adjustable update time combo box id.
        /// </summary>
        private string IdAdjustableUpdateTimeComboBox => ControlPrefix + "AdjustableUpdateTimeComboBox";

        /// <summary>
        /// Gets a value indicating the factor dependent update time check box id.
        /// </summary>
        private string IdFactorDepUpdateTimeCheckBox => ControlPrefix + "FactorDepUpdateTimeCheckBox";

        /// <summary>
        /// Gets a value indicating the watchdog factor combo box id.
        /// </summary>
        internal string IdWatchdogFactorComboBox => ControlPrefix + "WatchdogFactorComboBox";

        /// <summary>
        /// Gets a value indicating the watchdog text box id.
        /// </summary>
        private string IdWatchdogTextBox => ControlPrefix + "WatchdogTextBox";

        /// <summary>
        /// Gets a value indicating the Id of the combo box for number of external IO controllers.
        /// </summary>
        private string IdExternalIoControllerComboBox => ControlPrefix + "ExternalIoControllerComboBox";

        /// <summary>
        /// Gets a value indicating the Id of the textbox for the external send clock.
        /// </summary>
        internal string IdExternalSendClockTextBox => ControlPrefix + "ExternalSendClockComboBox";

        /// <summary>
        /// Gets a value indicating the Id of the combo box for the Controllers with access.
        /// </summary>
        private string IdControllersWithAccessComboBox => ControlPrefix + "ControllersWithAccessComboBox";

        #endregion

        #region Properties on Interface Options page

        /// <summary>
        /// Gets a value indicating the fast start up check box id.
        /// </summary>
        private string IdFastStartUpCheckBox => ControlPrefix + "FastStartUpCheckBox";

        /// <summary>
        /// Gets a value indicating the EnforceLegacyLLDP check box id.
        /// </summary>
        private string IdEnforceLegacyLLDPCheckBox => ControlPrefix + "EnforceLegacyLLDPCheckBox";

        /// <summary>
        /// Gets a value indicating the PnIoOptionalDeviceCheckbox id.
        /// </summary>
        private string IdPnIoOptionalDeviceCheckbox => ControlPrefix + "PnIoOptionalDeviceCheckbox";

        /// <summary>
        /// Gets a value indicating the PnIoSharedAccessCombobox id.
        /// </summary>
        private string IdPnIoSharedAccessCombobox => ControlPrefix + "PnSharedDeviceComboBox";

        #endregion

        #region Properties on Redundancy Settings page

        /// <summary>
        /// Gets a value indicating the MRP Domain combo box id.
        /// </summary>
        private string IdMRPDomainComboBox => ControlPrefix + "MRPDomainComboBox";

        /// <summary>
        /// Gets a value indicating the redundancy role combo box id.
        /// </summary>
        private string IdRedundancyRoleComboBox => ControlPrefix + "RedundancyRoleComboBox";

        /// <summary>
        /// Gets a value indicating the ring port1 combo box id.
        /// </summary>
        private string IdRingPort1ComboBox => ControlPrefix + "RingPort1ComboBox";

        /// <summary>
        /// Gets a value indicating the ring port2 combo box id.
        /// </summary>
        private string IdRingPort2ComboBox => ControlPrefix + "RingPort2ComboBox";

        /// <summary>
        /// Gets a value indicating the diagnostics of redundancy settings page id.
        /// </summary>
        private string IdActivateDiagnosticsCheckBox => ControlPrefix + "ActivateDiagnosticsCheckBox";

        /// <summary>
        /// Gets a value indicating the redundancy settings page id.
        /// </summary>
        private string IdAlternativeRedundancyCheckBox => ControlPrefix + "AlternativeRedundancyCheckBox";

        /// <summary>
        /// Gets a value indicating the MRP settings button id.
        /// </summary>
        private string IdMrpSettingsButton => ControlPrefix + "MrpSettingsButton";

        /// <summary>
        /// Despite the field name, this string is used as an attribute name in PrepareXmlTemplate.
        /// When that attribute is true, the fast start-up checkbox is removed from the template. It
        /// carries no ControlPrefix.
        /// </summary>
        private string s_RemovePrioritizedStartupCheckbox = "RemovePrioritizedStartupCheckbox";

        #endregion
        #endregion Control Ids

        /// <summary>
        /// Gets the view context.
        /// </summary>
        protected IServiceProvider ViewContext => m_ViewContext;

        #region Constructor and dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="PnIOIFDecentralPvc" /> class.
        /// </summary>
        /// <param name="viewContext">The view context.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="dialogId">The Xml dialog ID (Empty if unavailable).</param>
        /// <param name="treeAnchors">The anchors referring tree nodes (may be Null).</param>
        public PnIOIFDecentralPvc(IServiceProvider viewContext, IConfigBase interfaceSubmodule,
                                  string dialogId, IList<string> treeAnchors)
            : base(interfaceSubmodule, ConstructControlPrefix(), dialogId, treeAnchors)
        {
            // Kept for OnMrpSettingsButtonPressed, which navigates only while this is non-null.
            // Dispose clears it.
            this.m_ViewContext = viewContext;
            this.m_OptionalDeviceGUIDecentral = new OptionalDeviceGUIDecentral(interfaceSubmodule);
            this.m_ToolTipsInfo = new Dictionary<string, ToolTipInfo>(2);
            // The grid view data and its columns are built up front, so
            // ModuleGranularContainerCallback only has to create the grid around them.
            this.m_SubmoduleGranularViewData = new ModuleGranularGridViewData();
            this.m_SubmoduleGranularViewData.CreateColumns();
            this.m_TipInfoProvider              = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();

            m_Interface = interfaceSubmodule;
            
            // The media redundancy table maps the diagnostics, role, both ring port and
            // alternative redundancy controls to their heading resources. The MRP domain combo box
            // has no entry here and gets no description provider.
            if (!MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule) || this.s_MediaRedundancy == null)
            {
                this.s_MediaRedundancy = new Dictionary<string, string>(4);
                this.s_MediaRedundancy.Add(this.IdActivateDiagnosticsCheckBox, "Heading_ActivateDiagnostics");
                this.s_MediaRedundancy.Add(this.IdRedundancyRoleComboBox,      "Heading_RedundancyRole");
                this.s_MediaRedundancy.Add(this.IdRingPort1ComboBox,           "Heading_RingPort1Name");
                this.s_MediaRedundancy.Add(this.IdRingPort2ComboBox,           "Heading_RingPort2Name");
                this.s_MediaRedundancy.Add(this.IdAlternativeRedundancyCheckBox,"Heading_AlternativeRedundancy");
            }

            // Interface options entries. The shared-access combo box is listed only when the
            // interface is shared I-device capable.
            if (this.s_DeviceInterfaceOptions == null)
            {
                this.s_DeviceInterfaceOptions = new Dictionary<string, string>(1);
                this.s_DeviceInterfaceOptions.Add(this.IdFastStartUpCheckBox, "Heading_FastStartUp");
                this.s_DeviceInterfaceOptions.Add(IdPnIoOptionalDeviceCheckbox, "Heading_PnIoOptionalDevice");
                this.s_DeviceInterfaceOptions.Add(IdEnforceLegacyLLDPCheckBox, "Heading_EnforceLegacyLLDP");

                if (IsSharedIDeviceCapable)
                {
                    this.s_DeviceInterfaceOptions.Add(this.IdPnIoSharedAccessCombobox, "Heading_SharedAccess_Label");
                }
            }

            if (this.s_IOCycle == null)
                {
                    // IO cycle entries. Per-connector ids carry a suffix and are not listed;
                    // DescriptionProviderTemplate maps them back to these base ids with
                    // GetBaseNameOfPisdDependentControlId. The external send clock id ends with
                    // "ExternalSendClockComboBox", so its undo text comes from the special branch
                    // in DescriptionProviderTemplate rather than from this value.
                    this.s_IOCycle = new Dictionary<string, string>(6);
                    this.s_IOCycle.Add(this.IdAutomaticUpdateTimeRadioButton, "Heading_UpdateTime");
                    this.s_IOCycle.Add(this.IdAdjustableUpdateTimeComboBox, "Heading_UpdateTime");
                    this.s_IOCycle.Add(this.IdFactorDepUpdateTimeCheckBox, "Heading_UpdateTimeFactorDependent");
                    this.s_IOCycle.Add(this.IdWatchdogFactorComboBox, "Heading_WatchdogFactorPre");
                    this.s_IOCycle.Add(this.IdExternalIoControllerComboBox, "Undo_SharedAccessExternalController");
                    this.s_IOCycle.Add(this.IdControllersWithAccessComboBox, "Undo_SharedIDeviceControllersNumber");
                    this.s_IOCycle.Add(this.IdExternalSendClockTextBox, "Undo_ExternalSendClock");
                }
        }

        #region IDisposable Members

        /// <summary>
        /// Runs when the PnIOIFDecentralPvc instance is no longer being used.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup once. A later call, for example from OnDialogDestroy,
            // returns at the m_IsDisposed check.
            this.Dispose(true);
            // Take yourself off the Finalization queue to prevent finalization code for this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs when the PnIOIFDecentralPvc instance is no longer being used.
        /// </summary>
        /// <param name="disposing">True to free both managed and unmanaged resources, false to free only unmanaged resources objects.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set before any cleanup runs, so an exception thrown part way through
            // cannot make a second call repeat the steps already done.
            if (this.m_IsDisposed)
            {
                return;
            }

            this.m_IsDisposed = true;

            if (disposing)
            {
                // Unregister attribute change event
                ConfigObject.Events.UnregisterAttributeChanged("PnIoInterfaceIsOptional", OnIsOptionalChanged);

                // Clearing the view context first makes OnMrpSettingsButtonPressed a no-op if the
                // button still fires during teardown.
                this.m_ViewContext = null;
                // Handler removal goes through the business-logic wrapper, so it must run before
                // the wrapper is disposed below. If no wrapper exists yet, BLWrapper creates one
                // for the call.
                this.UnregisterEventHandlers();

                // BL returns the same object as BLWrapper.
                BL.Dispose();

                // The grid's tip provider is disposed and set to null so that nothing uses it
                // afterwards.
                if (this.m_TipInfoProvider != null)
                {
                    this.m_TipInfoProvider.Dispose();
                    this.m_TipInfoProvider = null;
                }

                if (this.m_ServiceContainer != null)
                {
                    this.m_ServiceContainer.Dispose();
                }

                if (this.m_SubmoduleGranularGrid != null)
                {
                    this.m_SubmoduleGranularGrid.Dispose();
                }

                if (this.m_SubmoduleGranularViewData != null)
                {
                    this.m_SubmoduleGranularViewData.Dispose();
                }

                // Detaches the error providers registered by UpdateTimeCallBack before the control
                // references are dropped.
                if (this.m_UpdateTimeComboBox != null)
                {
                    ErrorProvider.UnRegisterErrorProvider(this.m_UpdateTimeComboBox);
                    this.m_UpdateTimeComboBox = null;
                }

                if (this.m_UpdateTimeTextBox != null)
                {
                    ErrorProvider.UnRegisterErrorProvider(this.m_UpdateTimeTextBox);
                    this.m_UpdateTimeTextBox = null;
                }

                if (this.m_PnIOIFDecentralBLWrapper != null)
                {
                    this.m_PnIOIFDecentralBLWrapper.Dispose();
                }

                if (this.m_MrpSettingsButton != null)
                {
                    this.m_MrpSettingsButton.Dispose();
                }

                if (m_ToolTipInfoProvider != null)
                {
                    m_ToolTipInfoProvider.Dispose();
                }

                // Clearing the references makes the null-guarded code paths treat these objects as
                // absent after disposal.
                this.m_SubmoduleGranularGrid = null;
                this.m_SubmoduleGranularViewData = null;
                this.m_PnIOIFDecentralBLWrapper = null;
                this.m_MrpSettingsButton = null;
                this.m_ToolTipInfoProvider = null;
            }
        }

        #endregion
        #endregion Constructor and dispose

        #region Properties

        /// <summary>
        /// Gets access to the RedundancySettings tbd.
        /// </summary>
        internal virtual IPnIOIFDecentralBLWrapper BLWrapper
        {
            get
            {
                // Lazy creation from ConfigObject; the same wrapper instance is then reused for
                // the lifetime of this controller.
                if (m_PnIOIFDecentralBLWrapper == null)
                {
                    m_PnIOIFDecentralBLWrapper = PnIOIFDecentralBLWrapperFactory.Create(ConfigObject);
                }

                return this.m_PnIOIFDecentralBLWrapper;
            }
        }

        #region Convenience Accessors    
        /// <summary>
        /// Narrower view of the same wrapper, used for members shared by both wrapper kinds.
        /// </summary>
        private IPnIOIFDecentralBLWrapperBase BL => BLWrapper;

        private IPnIOIFDecentralCycleTimesBLWrapper DefaultConnectorBL
        {
            get
            {
                // For integrated shared device capable interfaces, cycle-time operations target
                // the default connector of the new wrapper. Otherwise the wrapper itself serves as
                // the cycle-times wrapper.
                return m_Interface.CoreObject.IsIntegratedSharedDeviceCapable() ? BL_PisdToggleOn.DefaultConnector : BLWrapper;
            }
        }

        /// <summary>
        /// An as-cast, so it yields null when the wrapper does not implement the new interface.
        /// Callers use it only on the capable or PISD paths.
        /// </summary>
        private INewPnIOIFDecentralBLWrapper BL_PisdToggleOn => BLWrapper as INewPnIOIFDecentralBLWrapper;
        private IConfigBase IoDevice => (ConfigObject as IConfigObject).GetIODeviceIOSystemConnector();
        /// <summary>
        /// Computed on every read. It falls back to Automatic when there is no IO device connector
        /// or when the parent has no interfaces of assigned masters.
        /// </summary>
        private AttributeValues.PnUpdateTimeMode CurrentUpdateTimeMode
        {
            get
            {
                var interfaces = this.ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(this.ConfigObject.GetParent().CoreObject, LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");
                if (IoDevice == null || interfaces == null || interfaces.Count == 0)
                {
                    return AttributeValues.PnUpdateTimeMode.Automatic;
                }
                // Reads the connector's mode as a byte (0 when the attribute is missing) and casts
                // it to the enum.
                return (AttributeValues.PnUpdateTimeMode)this.IoDevice.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", new AttributeAccessCode(), (byte)0);
            }
        }
        #endregion Convenience Accessors    
        #endregion Properties

        #region PropertyViewController methods

        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // Each entry names this instance as the handler object for the given target id in the
            // dialog XML.
            var clientCallbacks = new Dictionary<string, object>();
            clientCallbacks.Add(s_RingPort1ComboBoxTargetID, this);
            clientCallbacks.Add(s_RingPort2ComboBoxTargetID, this);
            clientCallbacks.Add("MrpSettingsButtonTargetId", this);
            clientCallbacks.Add("ModuleGranularContainerTargetId", this);
            clientCallbacks.Add("UpdateTimeComboBoxTargetID", this);
            return clientCallbacks;
        }

        private static string ConstructControlPrefix()
        {
            // A unique prefix per instance keeps the control ids of two open controllers distinct.
            return ControlPrefixCreator.GetUniqueString();
        }

        public static void SetGoToInformation(IMethodData methodData, string attributeName)
        {
            // Maps an attribute or section name to a tree node path for navigation. For example,
            // "MAX_WATCHDOGTIME" yields
            // "AdvancedOptions.sec_RealtimeSettingsHeader.sec_IoCycleHeader" and ReturnValue true.
            // An unknown name leaves the arguments untouched and sets ReturnValue false. ControlId
            // is always written as an empty string.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            var nodeId = string.Empty;
            var controlId = string.Empty;

            switch (attributeName)
            {
                // "PnUpdateTime" maps to the bare IO cycle section id, without the AdvancedOptions
                // path used by the other cases.
                case "PnUpdateTime":
                    nodeId = m_SectionIdIoCycle;
                    break;
                case m_SectionIdInterfaceOptions:
                    nodeId = "AdvancedOptions.sec_InterfaceOptionsHeader";
                    break;
                case "AdvancedOptions":
                    nodeId = "AdvancedOptions";
                    break;
                case "MAX_WATCHDOGTIME":
                    nodeId = "AdvancedOptions.sec_RealtimeSettingsHeader.sec_IoCycleHeader";
                    break;
                case m_SectionIdMediaRedundancy:
                    nodeId = "AdvancedOptions.sec_MediaRedundancyHeader";
                    break;
            }

            if (!string.IsNullOrEmpty(nodeId))
            {
                methodData.Arguments["ControlId"] = controlId;
                methodData.Arguments["TreeNodeId"] = nodeId;
                methodData.ReturnValue = true;
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }

        /// <summary>
        /// Address the ring port combo box in the UI, which has been newly created in the loaded dialog XML and needs to be initialized.
        /// </summary>
        /// <param name="control">The ring port combo box to be initialized.</param>
        public void RingPortComboBoxCallBack(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // Builds a tooltip for a ring port combo box and routes its request and link events
            // here. Only the first tooltip per control name is stored, so a repeated call with the
            // same name leaves the stored entry unchanged.
            var ringPortComboBoxToolTip = new ToolTipInfo();
            ringPortComboBoxToolTip.AutoConnect(control);
            ringPortComboBoxToolTip.ToolTipInfoRequest += OnToolTipRequest;
            ringPortComboBoxToolTip.LinkClicked += toolTip_LinkClicked;
            if (!m_ToolTipsInfo.ContainsKey(control.Name))
            {
                m_ToolTipsInfo.Add(control.Name, ringPortComboBoxToolTip);
            }

            // Subscribe for Disposed event
            control.Disposed += OnControlDisposed;
        }

        public void MrpSettingsButtonCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Without an MRP domain, the button's adapter (if one exists) is disabled and no click
            // handler is attached.
            if (BL.MrpDomain == null)
            {
                if (this[IdMrpSettingsButton] != null)
                {
                    this[IdMrpSettingsButton].Enable = false;
                }
                return;
            }

            // A control that is not a Button is ignored here.
            m_MrpSettingsButton = control as Button;
            if (m_MrpSettingsButton != null)
            {
                m_MrpSettingsButton.Click += OnMrpSettingsButtonPressed;
            }
        }

        /// <summary>
        /// Addresses the update time text box in UI, which has been newly created in the loaded dialog XML and needs to be initialized.
        /// </summary>
        /// <param name="control">The input value text box to be initialized.</param>
        public void UpdateTimeTextBoxCallBack(Control control)
        {
            // A replacement control first has the old control's error provider unregistered.
            // Passing null ends in the ArgumentNullException from UpdateTimeCallBack.
            if (this.m_UpdateTimeTextBox == null)
            {
                this.m_UpdateTimeTextBox = control;
            }
            else
            {
                ErrorProvider.UnRegisterErrorProvider(this.m_UpdateTimeTextBox);
                this.m_UpdateTimeTextBox = control;
            }

            UpdateTimeCallBack(this.m_UpdateTimeTextBox);
        }

        /// <summary>
        /// Addresses the update time combo box in UI, which has been newly created in the loaded dialog XML and needs to be initialized.
        /// </summary>
        /// <param name="control">The input value combo box to be initialized.</param>
        public void UpdateTimeComboBoxCallBack(Control control)
        {
            // Same replacement rule as the text box callback, applied to the combo box slot.
            if (this.m_UpdateTimeComboBox == null)
            {
                this.m_UpdateTimeComboBox = control;
            }
            else
            {
                ErrorProvider.UnRegisterErrorProvider(this.m_UpdateTimeComboBox);
                this.m_UpdateTimeComboBox = control;
            }

            UpdateTimeCallBack(this.m_UpdateTimeComboBox);
        }

        private void UpdateTimeCallBack(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // Initialize an instance of the error provider
            var errorProvider = new ErrorProvider();
            // Internal validation errors are expanded into help HTML when the error rollout opens,
            // and help links open in the help viewer.
            errorProvider.RolloutInfoRequested += OnErrorProviderRolloutInfoRequested;
            errorProvider.LinkClicked += toolTip_LinkClicked;
            // Register the error provider in the new link box (view)
            ErrorProvider.RegisterErrorProvider(control, errorProvider);
        }

        public virtual void ModuleGranularContainerCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            // The grid is built only in the two per-module update time modes; in any other mode
            // the container stays empty.
            if (CurrentUpdateTimeMode != AttributeValues.PnUpdateTimeMode.PerModuleLocal && CurrentUpdateTimeMode != AttributeValues.PnUpdateTimeMode.PerModuleCommon)
            {
                return;
            }

            // The grid is filled before it is added to the container, so it appears populated.
            this.m_SubmoduleGranularGrid = SubmoduleGranularGUI.CreateGrid(this.m_SubmoduleGranularViewData, this.m_TipInfoProvider);
            this.InitializeGridData();

            var newControl = this.m_SubmoduleGranularGrid as Control;
            if (newControl != null)
            {
                // The accessible name lets UI automation locate the grid.
                newControl.AccessibleName = "ModuleGranular_Container";
                control.Controls.Add(newControl);
            }
        }
        #endregion

        #region Non-PropertyViewController

        internal string GetControlPrefix()
        {
            // Exposes the protected ControlPrefix to internal callers.
            return ControlPrefix;
        }

        #endregion
        #region Methods

        #region Validations and helper methods

        #region Utilities

        /// <summary>
        /// Registers for the event handlers required for the pvc.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Capable interfaces split registration: the aggregate wrapper takes the start-up
            // priority and MRP handlers, and each assigned connector (or the default connector
            // outside PISD) takes the message callback and controller-name events. The aggregate
            // also raises sequence-executed, connectors-changed and default-connector-changed
            // events, which rebuild or refresh the view.
            if (m_Interface.CoreObject.IsIntegratedSharedDeviceCapable())
            {
                BL_PisdToggleOn.RegisterEventHandlers(OnPnIoDeviceFSUPriorityChanged,
                                                      OnMrpDomainChanged,
                                                      OnMrpRoleChanged,
                                                      OnAlternativeRedundancyChanged,
                                                      OnSelectedRingPortChanged);

                ForeachAssignedConnector(string.Empty,
                                         (_, blWrapper) =>
                                         {
                                             var connBL = (IPnIOIFDecentralIOConnectorBLWrapper)blWrapper;
                                             // The two nulls leave those connector slots without
                                             // handlers here; the reduction-ratio and sync-role
                                             // handlers are attached in RegisterIrtEventHandlers.
                                             connBL.RegisterEventHandlers(null, null, CreateMessage);
                                             connBL.OnControllerNameChanged +=
                                                 OnControllerNameChanged;
                                         });

                BL_PisdToggleOn.OnCytatoAndSlcSequenceExecuted +=
                    RefreshGUIAfterCytatoAndSlcSequence;
                BL_PisdToggleOn.OnAssignedConnectorsChanged += OnAssignedConnectorsChanged;
                BL_PisdToggleOn.OnDefaultConnectorChanged += OnDefaultConnectorChanged;
            }
            else
            {
                // Non-capable interfaces register every handler in one call, including IO system
                // added and removed and the message callback.
                BLWrapper.RegisterEventHandlers(OnPnIoDeviceFSUPriorityChanged,
                                                OnMrpDomainChanged,
                                                OnMrpRoleChanged,
                                                OnAlternativeRedundancyChanged,
                                                OnSelectedRingPortChanged,
                                                OnIoSystemAdded,
                                                OnIoSystemRemoved,
                                                CreateMessage,
                                                RefreshGUIAfterCytatoAndSlcSequence);
            }
        }

        private void UnregisterEventHandlers()
        {
            // Mirrors RegisterEventHandlers and also removes the reduction-ratio and IRT sync-role
            // handlers added in RegisterIrtEventHandlers, because no separate IRT unregister
            // method exists.
            if (m_Interface.CoreObject.IsIntegratedSharedDeviceCapable())
            {
                BL_PisdToggleOn.UnregisterEventHandlers(OnPnIoDeviceFSUPriorityChanged,
                                                        OnMrpDomainChanged,
                                                        OnMrpRoleChanged,
                                                        OnAlternativeRedundancyChanged,
                                                        OnSelectedRingPortChanged);

                ForeachAssignedConnector(string.Empty,
                                         (_, blWrapper) =>
                                         {
                                             var connBL = (IPnIOIFDecentralIOConnectorBLWrapper)blWrapper;
                                             connBL.UnregisterEventHandlers(OnReductionRatioChanged, null, null, OnIrtSyncRoleChanged);
                                             connBL.OnControllerNameChanged -=
                                                 OnControllerNameChanged;
                                         });

                BL_PisdToggleOn.OnCytatoAndSlcSequenceExecuted -=
                    RefreshGUIAfterCytatoAndSlcSequence;
                BL_PisdToggleOn.OnAssignedConnectorsChanged -= OnAssignedConnectorsChanged;
                BL_PisdToggleOn.OnDefaultConnectorChanged -= OnDefaultConnectorChanged;
            }
            else
            {
                BLWrapper.UnregisterEventHandlers(OnPnIoDeviceFSUPriorityChanged,
                                                  OnMrpDomainChanged,
                                                  OnMrpRoleChanged,
                                                  OnAlternativeRedundancyChanged,
                                                  OnSelectedRingPortChanged,
                                                  OnReductionRatioChanged,
                                                  OnIoSystemAdded,
                                                  OnIoSystemRemoved,
                                                  OnIrtSyncRoleChanged,
                                                  RefreshGUIAfterCytatoAndSlcSequence);
            }
        }

        private void RegisterIrtEventHandlers()
        {
            // Runs only once per instance. Unregistering does not reset m_EventsAreRegistered.
            if (!m_EventsAreRegistered)
            {
                if (m_Interface.CoreObject.IsIntegratedSharedDeviceCapable())
                {
                    // With the integrated capability, every assigned connector (or only the
                    // default one outside PISD) receives its own IRT handlers, so the sender
                    // identifies the connector in OnReductionRatioChanged.
                    ForeachAssignedConnector(string.Empty,
                                             (_, blWrapper) =>
                                             {
                                                 var connBL = (IPnIOIFDecentralIOConnectorBLWrapper)blWrapper;

                                                 connBL.RegisterIrtEventhandlers(
                                                     OnReductionRatioChanged,
                                                     OnWatchdogFactorChanged,
                                                     OnUpdateTimeModeChanged,
                                                     OnIrtSyncRoleChanged);
                                             });
                }
                else
                {
                    BLWrapper.RegisterIrtEventhandlers(OnReductionRatioChanged,
                                                   OnWatchdogFactorChanged,
                                                   OnUpdateTimeModeChanged,
                                                   OnIrtSyncRoleChanged,
                                                   RefreshGUIAfterCytatoAndSlcSequence);
                }


                m_EventsAreRegistered = true;
            }
        }

        #endregion

        #region XML / UI Loading / creation of new classes

        /// <summary>
        /// Constructs the xml dialog related to the pages in the node and returns the node containing the same.
        /// </summary>
        /// <returns>The xml node having the child nodes containing the required pages.</returns>
        protected override XmlNode ConstructXmlDialogContainingNode(string sectionName)
        {
            // The base builds the dialog and the page with the requested name is picked out. The
            // leading // in the XPath searches the whole document.
            XmlNode pageNode = base.ConstructXmlDialogContainingNode(sectionName).SelectSingleNode(string.Format("//Page[@name='{0}']", sectionName));

            //Remove redundancy related controlls on theSection 'Media Redundancy'
            if (string.Equals(sectionName, m_SectionIdMediaRedundancy) && 
                !ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancySupported", new AttributeAccessCode(), false))
            {
                // The alternative redundancy checkbox stays on the media redundancy page only when
                // the interface reports support for it (a missing attribute counts as false).
                RemoveControl(pageNode, IdAlternativeRedundancyCheckBox);
            }

            if (string.Equals(sectionName, m_SectionIdIoCycle) && IsIePbLink())
            {
                // IE/PB link variants replace the IO cycle page title.
                pageNode.Attributes["text"].Value = Utility.GetResourceString("Heading_IoCycleIePbLink");
            }

            // In per-module modes the granular radio button and grid are kept. In every other mode
            // they may be removed from the page below.
            if (CurrentUpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleLocal || CurrentUpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleCommon || pageNode == null)
            {
                return pageNode;
            }

            // Remove granular gui elements if required
            if (BL.IsPisdUseCase)
            {
                // In PISD each connector's page carries suffixed ids. For a connector whose id
                // prints as 42, the grid id becomes prefix + "ModuleGranularContainer_42".
                var blWrappers = BL_PisdToggleOn.AssignedConnectors;
                foreach (var blWrapper in blWrappers)
                {
                    var connectorSuffix = GetControlSuffix(blWrapper);
                    SubmoduleGranularGUI.RemoveSubmoduleGranularItemsIfNecessary(pageNode, m_Interface, string.Concat(IdModuleGranularGrid, connectorSuffix), string.Concat(IdSetModuleGranularRadioButton, connectorSuffix));
                }
            }
            else
            {
                SubmoduleGranularGUI.RemoveSubmoduleGranularItemsIfNecessary(pageNode, m_Interface, IdModuleGranularGrid, IdSetModuleGranularRadioButton);
            }

            return pageNode;
        }

        /// <summary>
        /// Gets the tree hierarchy of the pages related to this dialog.
        /// </summary>
        /// <returns>TreeHierarchy Xml node.</returns>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // Returns the tree node for a known anchor after adjusting its text and children; any
            // other anchor is handled by the base class.
            XmlNode xmlNode;
            switch (anchorId)
            {
                case s_TreeNodeIDeviceRealtimeSettings:
                case m_TreeNodeIdRealtimeSettings:
                {
                    // Handles both realtime anchors. It retitles the IO cycle child, lets the
                    // virtual hook decide on the synchronization page, and drops the IE/PB link
                    // node unless IsIePbLink.
                    var interfaceOptionsNode = GetXmlDialogContainingNode();
                    xmlNode = GetXmlTreeHierarchyNode(interfaceOptionsNode).SelectSingleNode("TreeNode[@nodeID='sec_RealtimeSettingsHeader']");
                    xmlNode.Attributes["text"].Value = Utility.GetResourceString("Heading_RealtimeSettings");
                    // Children are collected first and removed after the loop, because removing
                    // from the live ChildNodes list while enumerating it would disturb the
                    // enumeration.
                    var childrenToRemove = new List<XmlNode>();
                    foreach (XmlNode childNode in xmlNode.ChildNodes)
                    {
                        var nodeIdAttribute = childNode.Attributes["nodeID"];
                        if (nodeIdAttribute != null)
                        {
                            if (nodeIdAttribute.Value == m_SectionIdIoCycle)
                            {
                                childNode.Attributes["text"].Value = Utility.GetResourceString(IsIePbLink() ? "Heading_IoCycleIePbLink" : "Heading_IoCycle");
                            }
                            else if (nodeIdAttribute.Value == m_SectionIdSynchronization)
                            {
                                // With the default implementation of this hook, the
                                // synchronization node is always removed.
                                RemoveSynchronizationPageIfUnnecessary(childrenToRemove, childNode);
                            }
                            else if (nodeIdAttribute.Value == m_SectionIdIoCycleIePbLink && !IsIePbLink())
                            {
                                childrenToRemove.Add(childNode);
                            }
                        }
                    }
                    // Remove unnecessary children
                    foreach (var childNode in childrenToRemove)
                    {
                        xmlNode.RemoveChild(childNode);
                    }
                }
                    break;
                case m_TreeNodeIdInterfaceOptions:
                    xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='sec_InterfaceOptionsHeader']");
                    xmlNode.Attributes["text"].Value = PNFunctions.Heading_InterfaceOptions;
                    break;
                case m_TreeNodeIdMediaRedundancy:
                    // When m_IsMultipleMRPSupported is true, the base class builds the media
                    // redundancy node.
                    if (m_IsMultipleMRPSupported)
                    {
                        return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
                    }

                    xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='sec_MediaRedundancyHeader']");
                    xmlNode.Attributes["text"].Value = PNFunctions.Heading_MediaRedundancy;
                    break;
                default:
                    return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            }

            // Wraps the adjusted tree node for the caller.
            return new RequestedNodeInfo(xmlNode);
        }

        /// <summary>
        /// Default behaviour queues the synchronization node for removal whenever both arguments
        /// are non-null. Overrides can keep it.
        /// </summary>
        protected virtual void RemoveSynchronizationPageIfUnnecessary(IList<XmlNode> childrenToRemove, XmlNode childNode)
        {
            if(childNode != null && childrenToRemove != null)
            {
            childrenToRemove.Add(childNode);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the interface belongs to an IE/PB link.
        /// </summary>
        protected virtual bool IsIePbLink()
        {
            // The base implementation reports no IE/PB link. Overrides switch the IO cycle
            // headings and keep the IE/PB link tree node.
            return false;
        }

        /// <summary>
        /// Gets the Xml dialog.
        /// </summary>
        /// <returns>Dialog Xml node.</returns>
        protected override XmlNode GetXmlDialogContainingNode()
        {
            // Post-processes the base dialog: it strips the shared-access sections when
            // unsupported, adapts resources for the shared I-device case, and splits the IO cycle
            // page for PISD.
            var xmlNode = base.GetXmlDialogContainingNode();

            // GSD - Remove shared access properties if device is not capable (PAss or PAsd)
            if (!BL.SharedDeviceSupported)
            {
                // Both sections are removed only if they are direct children of the IO cycle page,
                // because RemoveChild is called on that page.
                var pageIoCycle = xmlNode.SelectSingleNode("descendant::Page[@name='sec_IoCycleHeader']");
                if (pageIoCycle != null)
                {
                    var sectionSAHeader = pageIoCycle.SelectSingleNode("descendant::Section[@name='sec_IoCycleSharedAccess']");
                    if (sectionSAHeader != null)
                    {
                        pageIoCycle.RemoveChild(sectionSAHeader);
                    }
                    var sectionSIDHeader = pageIoCycle.SelectSingleNode("descendant::Section[@name='sec_IoCycleSharedIDevice']");
                    if (sectionSIDHeader != null)
                    {
                        pageIoCycle.RemoveChild(sectionSIDHeader);
                    }
                }
            }

            SharedIDeviceUiHelper.ChangeResourcesIfPisidUseCase(xmlNode, BL.InterfaceSubmodule);

            // The split runs after the shared-access removal, so the cloned per-connector pages
            // never contain the removed sections.
            if (BL.IsPisdUseCase)
            {
                SplitIoCyclePageDueToPisdUseCase(xmlNode);
            }

            return xmlNode;
        }

        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // The base adapters are created first. Then pageId picks this class's page-specific
            // adapters, and an unknown page gets none.
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (propertyContainer == null || pageId == null)
            {
                return;
            }

            // Assumes the concrete container type; the direct cast throws if another
            // implementation is passed.
            var configPropertyContainer = (ConfigPropertyContainer)propertyContainer;
            // Per-connector copies made by SplitIoCyclePageDueToPisdUseCase have names starting
            // with the PLC IO cycle prefix, and they get the same IO cycle adapters as the shared
            // page.
            if (pageId.StartsWith(m_SectionIdPlcIoCycle))
            {
                CreatePropertyAdaptersIoCycle(configPropertyContainer);
            }

            if (pageId == m_SectionIdIoCycle)
            {
                CreatePropertyAdaptersIoCycle(configPropertyContainer);
            }
            else if (pageId == m_SectionIdInterfaceOptions)
            {
                CreatePropertyAdaptersDeviceInterfaceOptions(configPropertyContainer);

                // The attribute-change subscription exists only when the optional-device checkbox
                // adapter was created; Dispose removes it unconditionally.
                if (configPropertyContainer.Properties.Contains(IdPnIoOptionalDeviceCheckbox))
                {
                    // Register attribute change event
                    ConfigObject.Events.RegisterAttributeChanged("PnIoInterfaceIsOptional", OnIsOptionalChanged);
                }
            }
            else if (pageId == m_SectionIdMediaRedundancy)
            {
                CreatePropertyAdaptersRedundancySettings(configPropertyContainer);
            }
        }

        /// <summary>
        /// Clones the IO cycle page once per assigned connector, ordered by controller name. Each
        /// copy gets a connector-suffixed name and control ids and is titled with the controller
        /// name. The shared page loses its update time and watchdog sections, and one tree node per
        /// copy is appended under the IO cycle tree node.
        /// </summary>
        protected void SplitIoCyclePageDueToPisdUseCase(XmlNode documentRoot)
        {
            if (documentRoot != null)
            {
                var xmlDialogNode = GetXmlDialogNode(documentRoot);
                var sourcePageNode = GetXmlTreeHierarchyNode(documentRoot).SelectSingleNode(string.Format("//Page[@name='{0}']", m_SectionIdIoCycle));
                // The clone is taken before the two sections are removed, so the per-connector
                // copies still contain them.
                var targetPageNode = sourcePageNode.Clone();
                RemoveSectionFromPage(sourcePageNode, m_SectionIdUpdateTime);
                RemoveSectionFromPage(sourcePageNode, m_SectionIdWatchdog);


                // We also need to add a navigation node to the left panel

                var sourceTreeHierarchyIoCycleNode = documentRoot.SelectSingleNode("//TreeNode[@nodeID='sec_IoCycleHeader']");

                // The template for all copies loses whichever shared-access section the use case
                // calls for.
                var targetPageNode1 = targetPageNode;
                SharedIDeviceUiHelper.RemoveIoCycleSharedAccessSectionFromPageBasedOnUseCase(targetPageNode1, BL.InterfaceSubmodule);

                // The tree node template is cloned before the loop appends children, so new tree
                // nodes do not nest earlier per-connector nodes.
                var targetTreeNode = sourceTreeHierarchyIoCycleNode.Clone();

                // Pages are inserted directly after the source page on every pass, so page order
                // ends up reversed relative to the tree. With controllers "A" then "B", the pages
                // read source, B, A while the tree children read A, B.
                foreach (var blWrapper in BL_PisdToggleOn.AssignedConnectors.OrderBy(wrapper => wrapper.ControllerName))
                {
                    var idSuffix = GetControlSuffix(blWrapper);
                    // For a connector id printing as 42, the page and tree node are named
                    // "sec_PlcIoCycleHeader_42".
                    var sectionName = m_SectionIdPlcIoCycle + idSuffix;
                    var plcName = blWrapper.ControllerName;

                    var newPage = targetPageNode1.Clone();
                    newPage.Attributes["name"].Value = sectionName;
                    newPage.Attributes["text"].Value = plcName;

                    foreach (XmlNode control in newPage.SelectNodes("descendant::Control"))
                    {
                        // Suffixed control ids make the per-connector adapters distinct;
                        // ForeachAssignedConnector builds the same suffix when it looks adapters
                        // up.
                        AddSuffixToControlName(control, idSuffix, plcName);
                    }

                    xmlDialogNode.InsertAfter(newPage, sourcePageNode);

                    // setup treenode
                    var newTreeNode = targetTreeNode.Clone();
                    newTreeNode.Attributes["nodeID"].Value = sectionName;
                    newTreeNode.Attributes["linkPage"].Value = sectionName;
                    var accessibleAttribute = newTreeNode.Attributes["accessibleName"];
                    // The controller name keeps accessible names unique, e.g. "IoCycle" with
                    // controller "PLC_1" becomes "IoCycle_PLC_1".
                    accessibleAttribute.Value = accessibleAttribute.Value + "_" +plcName;
                    newTreeNode.Attributes["text"].Value = plcName;

                    sourceTreeHierarchyIoCycleNode.AppendChild(newTreeNode);
                }
            }
        }

        private void AddSuffixToControlName(XmlNode control, string suffix, string plcName)
        {
            // Set the unique control id
            var oldControlId = control.Attributes["controlId"].Value;
            // The suffix goes on the raw XML control id, e.g. "WatchdogTextBox" becomes
            // "WatchdogTextBox_42".
            control.Attributes["controlId"].Value = oldControlId + suffix;


            // Set suffix in the Tag property for connector specific controls
            if (s_ConnectorSpecificProperties.Contains(oldControlId))
            {
                var controlTagNode = control.SelectSingleNode("Properties[@name='Tag']");
                if (controlTagNode != null)
                {
                    var oldControlsTag = controlTagNode.Attributes["value"].Value;
                    var indexOfOH = oldControlsTag.IndexOf("#", StringComparison.Ordinal);
                    // The suffix is placed before the first '#'. For example, "Tag1#help" with
                    // "_42" becomes "Tag1_42#help", and a tag without '#' such as "Tag1" becomes
                    // "Tag1_42".
                    if (indexOfOH != -1)
                    {
                        // Place the suffix BEFORE the Online help string
                        var oldTagBeforeOH = oldControlsTag.Substring(0, indexOfOH);
                        var oldTagStartingWithOH = oldControlsTag.Substring(indexOfOH);
                        controlTagNode.Attributes["value"].Value = oldTagBeforeOH + suffix + oldTagStartingWithOH;
                    }
                    else
                    {
                        controlTagNode.Attributes["value"].Value += suffix;
                    }
                }
            }

            // Set suffix in accessible name
            var accessibleName = control.SelectSingleNode("Properties[@name='AccessibleName']");
            // Controls without an AccessibleName property are left unchanged.
            if (accessibleName != null)
            {
                var accessibleNameAttribute = accessibleName.Attributes["value"];
                accessibleNameAttribute.Value = accessibleNameAttribute.Value + "_" + plcName;
            }
        }

        #region Utilities
        private string GetControlSuffix(IPnIOIFDecentralIOConnectorBLWrapper blWrapper)
        {
            // The suffix is "_" plus the string form of the connector's core object id; pages,
            // controls and adapters all use the same suffix.
            return "_" + blWrapper.IOConnector.CoreObject.Id.ToString();
        }

        /// <summary>
        /// Pisd: Executes action for each IRT assigned controller. (Used for IO-Cycle page)
        /// No-Pisd: To preserve the flow on non PISD systems the action is executed for the default connector </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="propertyName">The property name which is part of the input for the action only executed in Pisd case. </param>
        private void ForeachAssignedConnector(string propertyName, Action<string, IPnIOIFDecentralCycleTimesBLWrapper> action)
        {
            // Pisd part
            if ((propertyName.IsNullOrEmpty() && BL.IsPisdUseCase) || IsConnectorSpecificPropertyName(propertyName))
            {
                // Runs the PISD branch when no name is given in the PISD use case, or when the
                // name is one of the connector-specific control ids. For connectors 7 and 9 and
                // the watchdog text box id, the action receives "<id>_7" and "<id>_9". A
                // non-specific id in PISD, such as the external IO controller id, goes once to the
                // default connector under its plain name.
                foreach (var connectorBl in BL_PisdToggleOn.AssignedConnectors)
                {
                    action(propertyName + GetControlSuffix(connectorBl), (IPnIOIFDecentralCycleTimesBLWrapper)connectorBl);
                }
                return;
            }

            // No Pisd part or special cases inside a Pisd 
            action(propertyName, DefaultConnectorBL);
        }

        private void RemoveSectionFromPage(XmlNode page, string sectionName)
        {
            // A section that is not found is silently ignored.
            var updateTimeSection = page.SelectSingleNode(string.Format("//Section[@name='{0}']", sectionName));
            if (updateTimeSection != null)
            {
                page.RemoveChild(updateTimeSection);
            }
        }

        /// <summary>
        /// Removes Visual elements for ToggleButton when the checkbox is not supported
        /// </summary>
        /// <param name="targetNode">xml root node</param>
        /// <param name="checkBoxName">checkbox name</param>
        private void RemoveCheckBoxIfNotSupported(XmlNode targetNode, string checkBoxName)
        {
            // Removes each control unit of the interface options section that contains a control
            // whose id includes checkBoxName as an ordinal substring. A missing page or section
            // ends the call without changes.
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }

            var pageNode = targetNode.SelectSingleNode(string.Format("//Page[@name='{0}']", m_SectionIdInterfaceOptions));
            if (pageNode == null)
            {
                return;
            }

            var sectionNode = pageNode.SelectSingleNode(string.Format(".//Section[@name='{0}']", "sec_InterfaceOptions"));
            if (sectionNode == null)
            {
                return;
            }

            // ToList takes a snapshot, so removing a control unit does not disturb the outer loop;
            // the inner break stops iterating the unit just removed.
            foreach (XmlNode controlUnitNode in sectionNode.ChildNodes.Cast<XmlNode>().ToList())
            {
                if (controlUnitNode.Name != "ControlUnit")
                {
                    continue;
                }

                foreach (XmlNode childNode in controlUnitNode)
                {
                    var controlIdAttribute = childNode.Attributes != null ? childNode.Attributes["controlId"].Value : null;
                    if (controlIdAttribute == null || controlIdAttribute.IndexOf(checkBoxName, StringComparison.Ordinal) < 0)
                    {
                        continue;
                    }

                    sectionNode.RemoveChild(controlUnitNode);
                    break;
                }
            }
        }

        #endregion

        #region EventHandler

        private void RefreshGUIAfterCytatoAndSlcSequence(object sender, CytatoExecutedEventArgs args)
        {
            // Forwards the event's Force flag to the overridable refresh.
            this.RefreshGUIAfterCytatoAndSlcSequence(args.Force);
        }

        /// <param name="force">Force updates of i-cycle related attributes which might have been unnecessary</param>
        protected virtual void RefreshGUIAfterCytatoAndSlcSequence(bool force)
        {
            // Re-applies the read-only and enabled rules and refreshes the cycle controls, then
            // reloads the update time lists. The watchdog factor lists are reloaded only when
            // force is false.
            this.UpdateIoCycleVariables();

            this.InitializeUpdateTimeComboBox();

            if (!force)
            {
                this.InitializeWatchDogFactorComboBox();
            }
        }

        /// <summary>
        /// Any link created on or deleted from the node rebuilds the whole property view.
        /// </summary>
        private void SubnetCreatedOrDeleted(object sender, ConfigObjectEventArgs e)
        {
            ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
        }

        private void toolTip_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The help provider is created lazily here and kept, because the rollout and tooltip
            // handlers reset it to null after each use.
            if (m_ToolTipInfoProvider == null)
            {
                m_ToolTipInfoProvider = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();
            }

            m_ToolTipInfoProvider.ShowLinkInHelpViewer(e.LinkText);
        }
        #endregion
        #endregion
        #region XmlTemplate visibility
        protected override void OnDialogInitialized()
        {
            // Base initialisation runs first; then the model handlers are hooked and the node at
            // level 3 is subscribed for link changes.
            base.OnDialogInitialized();

            RegisterEventHandlers();

            m_node = ConfigObject.GetNode(3);

            if (this.m_node != null)
            {
                m_node.Events.LinkCreated += SubnetCreatedOrDeleted;
                m_node.Events.LinkDeleted += SubnetCreatedOrDeleted;
            }
        }

        protected override void OnDialogDestroy()
        {
            // Dispose runs before the base teardown, so handlers leave the business-logic wrappers
            // while they still exist. The node link events are removed afterwards.
            Dispose();
            base.OnDialogDestroy();

            if (this.m_node != null)
            {
                m_node.Events.LinkCreated -= SubnetCreatedOrDeleted;
                m_node.Events.LinkDeleted -= SubnetCreatedOrDeleted;
            }

            this.m_node = null;
        }

        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // Runs before the dialog is built. It removes the optional-device checkbox when
            // unsupported, and the fast start-up checkbox when the attribute named by
            // s_RemovePrioritizedStartupCheckbox is true.
            base.PrepareXmlTemplate(targetNode);

            this.m_OptionalDeviceGUIDecentral.RemoveOptionalDeviceCheckBoxIfNotSupported(targetNode, this.IdPnIoOptionalDeviceCheckbox);

            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>(s_RemovePrioritizedStartupCheckbox, new AttributeAccessCode(), false))
                this.RemoveCheckBoxIfNotSupported(targetNode, this.IdFastStartUpCheckBox);
        }
        #endregion XmlTemplate visibility

        #region IO Cycle page related        
        /// <summary>
        /// Creates the property adaptors for cycle time page.
        /// </summary>
        /// <param name="propertyContainer">The configuration property container.</param>
        internal void CreatePropertyAdaptersIoCycle(IConfigPropertyContainer propertyContainer)
        {
            // Return if the pvc could not be created.
            if (propertyContainer == null)
            {
                return;
            }

            // Return if the adapters have already been initialized.
            var baseContainer = propertyContainer as IPropertyContainer;
            if (baseContainer == null)
            {
                return;
            }

            // IRT handlers are registered before the early return, so they are in place even when
            // this is called again for an already populated container.
            this.RegisterIrtEventHandlers();

           
            // An existing unsuffixed adjustable update time adapter means this container was
            // already filled. In PISD the adapters carry suffixes, so this check does not end the
            // call.
            if (baseContainer.Properties != null && baseContainer.Properties.Contains(this.IdAdjustableUpdateTimeComboBox))
            {
                    return;
            }

            // AutomaticUpdateTime
            var grayOut = DefaultConnectorBL.ControllerSubmodule == null;

            IEnumerable<PropertyAdapterBase> properties = this.CreateAdaptersAutomaticUpdateTimeRadioButton();
            this.AddProperties(properties, propertyContainer);
            // UpdateTime
            properties = this.CreateAdaptersAdjustableUpdateTimeRadioButton();
            this.AddProperties(properties, propertyContainer);
            var setModuleGranular = this.CreateAdapterSetModuleGranularRadioButton();
            if (grayOut)
            {
                setModuleGranular.Enable = false;
            }

            // The granular radio button is a single adapter bound to the default connector, not
            // one per connector.
            propertyContainer.TryAddPropertyAdapter(setModuleGranular.PropertyName, setModuleGranular);
            properties = this.CreateAdaptersAdjustableUpdateTimeComboBox();
            this.AddProperties(properties, propertyContainer);
            // FactorDepUpdateTime
            properties = this.CreateAdaptersFactorDepUpdateTimeCheckBox();
            this.AddProperties(properties, propertyContainer);
            // WatchdogFactor
            properties = this.CreateAdaptersWatchdogFactorComboBox();
            this.AddProperties(properties, propertyContainer);
            // WatchdogTime
            properties = this.CreateAdaptersWatchdogTextBox();
            this.AddProperties(properties, propertyContainer);

            // IO-Controller number
            var propertyAdapter = this.CreateAdapterExternalIoControllerComboBox();
            if (grayOut)
            {
                propertyAdapter.Enable = false;
            }

            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            // Controllers with Access (!!! at this position due to prepared SharedIDevice pages...)
            propertyAdapter = this.CreateAdapterControllersWithAccessComboBox();
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            // External Send Clock
            propertyAdapter = this.CreateAdapterExternalSendClockTextBox();
            if (grayOut)
            {
                propertyAdapter.Enable = false;
            }

            // The external send clock adapter was created before the grayOut check, so disabling
            // it here keeps it present but unusable.
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            if (!grayOut)
            {
            // Run topology check, clock config check and assign base clock in case of isochronous operation mode
            // to make all dependant button button enabling correctly
                BL.ExecuteCytatoAndSlcSequence(false);
            }
        }

        private IEnumerable<PropertyAdapterBase> CreateAdaptersAdjustableUpdateTimeComboBox()
        {
            IList<PropertyAdapterBase> list = new List<PropertyAdapterBase>();
            // One adapter per connector. Each adapter is disabled when its connector has no
            // controller submodule.
            this.ForeachAssignedConnector(this.IdAdjustableUpdateTimeComboBox, (propertyName, blWrapper) => { var newAdapter = this.CreateAppropriateAdapterAdjustableUpdateTimeComboBox(propertyName, blWrapper); if (blWrapper.ControllerSubmodule == null) { newAdapter.Enable = false; } list.Add(newAdapter); });
            return list;
        }

        private PropertyAdapterBase CreateAppropriateAdapterAdjustableUpdateTimeComboBox(string propertyName, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // The two adjustable modes get an editable combo box adapter; every other mode gets a
            // read-only text box showing the automatic time under the same property name.
            return blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInRep || blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInCompReduced
                       ? this.CreateAdapterAdjustableUpdateTimeComboBox(propertyName, blWrapper)
                       : this.CreateAdapterAutomaticUpdateTimeTextBox(propertyName, blWrapper);
        }

        private PropertyAdapterBase CreateAdapterAdjustableUpdateTimeComboBox(string propertyName, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // The value is exchanged as a string formatted by AttributeUtilities, validated on
            // input and shown with the millisecond unit text.
            return this.CreateAndAddAdapter(propertyName, blWrapper, (name, prop, wrapper) =>
                {
                    prop.PropertyType = typeof(string);
                    prop.GetHandler = p => this.GetHandlerAdjustableUpdateTimeComboBox(wrapper);
                    prop.SetHandler = (p, v) => this.SetHandlerAdjustableUpdateTimeComboBox(v, wrapper);
                    prop.PropertyValidationValidateValue = (o, context, info, errorInfo) => this.SecondLevelValidationUpdateTime(o, errorInfo, wrapper);
                    prop.PropertyUnitTextValueProvider = () => new MultiLanguageString(m_HeadingMilliSeconds, typeof(PNFunctions));
                });
        }

        private PropertyAdapterBase CreateAdapterAutomaticUpdateTimeTextBox(string propertyName, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Get handler only, so the text box cannot write back. Validation still reports update
            // time errors against this connector.
            var textBoxPropertyAdapter = this.CreateTextBoxPropertyAdapter(propertyName, propertyAdapterTextBox => this.GetHandlerAutomaticUpdateTimeTextBox(blWrapper));
            ((ThinPropertyAdapter)textBoxPropertyAdapter).PropertyValidationValidateValue = (o, context, info, errorInfo) => this.SecondLevelValidationUpdateTime(o, errorInfo, blWrapper);
            return textBoxPropertyAdapter;
        }

        private IEnumerable<PropertyAdapterBase> CreateAdaptersAutomaticUpdateTimeRadioButton()
        {
            // One adapter per connector (or a single default one outside PISD).
            return this.CreateAndAddAdapters(this.IdAutomaticUpdateTimeRadioButton, this.InitializeAutomaticUpdateTimeRadioButtonAdapter);
        }

        /// <summary>
        /// The mode is exchanged as a byte, and the adapter is enabled only when the connector has
        /// a controller submodule.
        /// </summary>
        private void InitializeAutomaticUpdateTimeRadioButtonAdapter(string propertyName, EnableSharedThinPropertyAdapter prop, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            prop.PropertyType = typeof(byte);
            prop.TypeConverter = TypeDescriptor.GetConverter(prop.PropertyType);
            prop.GetHandler = p => this.GetHandlerUpdateTimeRadioButton(blWrapper);
            prop.SetHandler = (p, v) => this.SetHandlerUpdateTimeRadioButton(v, blWrapper);
            prop.Enable = blWrapper.ControllerSubmodule != null;
        }
        
        private IEnumerable<PropertyAdapterBase> CreateAdaptersAdjustableUpdateTimeRadioButton()
        {
            // Uses the same get and set handlers as the automatic radio button, so both read and
            // write the same collapsed mode value.
            return this.CreateAndAddAdapters(this.IdAdjustableUpdateTimeRadioButton, (propertyName, prop, blWrapper) =>
            {
                prop.PropertyType = typeof(byte);
                prop.TypeConverter = TypeDescriptor.GetConverter(prop.PropertyType);
                prop.GetHandler = p => this.GetHandlerUpdateTimeRadioButton(blWrapper);
                prop.SetHandler = (p, v) => this.SetHandlerUpdateTimeRadioButton(v, blWrapper);
                prop.Enable = blWrapper.ControllerSubmodule != null;
            });
        }

        /// Radio button for the 'set module GRANULAR' option within the 'Update Time' modes. The special behaviour is that the adapter is disabled when
        /// the current configuration does NOT support the module-granular feature.
        private PropertyAdapterBase CreateAdapterSetModuleGranularRadioButton()
        {
            // Shares the radio button handlers, so selecting it writes the per-module mode through
            // SetHandlerUpdateTimeRadioButton.
            return this.CreateAndAddAdapter(IdSetModuleGranularRadioButton, DefaultConnectorBL, (propertyName, prop, blWrapper) =>
            {
            prop.PropertyType = typeof(byte);
            prop.TypeConverter = TypeDescriptor.GetConverter(prop.PropertyType);
                prop.GetHandler = p => this.GetHandlerUpdateTimeRadioButton(blWrapper);
                prop.SetHandler = (p, v) => this.SetHandlerUpdateTimeRadioButton(v, blWrapper);
                prop.Enable = blWrapper.ControllerSubmodule != null;
            });
        }

        /// <summary>
        /// Creates only the adjustable Update Time combo box Property Adapter. This can be used
        /// to enable the Property Adapters after Cytato and SLC sequence have been executed
        /// manually (LoadPnSyncData-Action).
        /// </summary>
        /// <param name="executeCytatoAndSlc">indicates if the cytato and slc sequence should be executed before the adapters are created</param>
        /// <returns>a PropertyAdapter for the adjustable Update Time combo box</returns>
        internal PropertyAdapterBase CreateAdapterAdjustableUpdateTimeComboBox(bool executeCytatoAndSlc)
        {
            // Optionally runs the sequence first, so the update time list and enabled states
            // reflect freshly computed data. The adapter is built for the default connector only.
            if (executeCytatoAndSlc)
            {
                BL.ExecuteCytatoAndSlcSequence(false);
            }

            return CreateAdapterAdjustableUpdateTimeComboBox(this.IdAdjustableUpdateTimeComboBox, DefaultConnectorBL);
        }

        /// <summary>
        /// Creates the Property Adapter for the automatic Update Time radio button
        /// </summary>
        /// <param name="executeCytatoAndSlc">indicates whether the cytato and slc sequence should be executed before creating the adapters</param>
        /// <returns>a PropertyAdapter for the automatic Update Time Radiobutton</returns>
        internal PropertyAdapterBase CreateAdapterAutomaticUpdateTimeRadioButton(bool executeCytatoAndSlc)
        {
            // Default-connector variant of the automatic radio button adapter; it uses the same
            // initializer as the per-connector version.
            if (executeCytatoAndSlc)
            {
                BL.ExecuteCytatoAndSlcSequence(false);
            }

            return CreateAndAddAdapter(this.IdAutomaticUpdateTimeRadioButton, DefaultConnectorBL, InitializeAutomaticUpdateTimeRadioButtonAdapter);
        }

        internal PropertyAdapterBase CreateAdapterSetModuleGranularRadioButton(bool executeCytatoAndSlc)
        {
            // Same pattern: the sequence is run on request, then the single granular radio adapter
            // is built.
            if (executeCytatoAndSlc)
            {
                BL.ExecuteCytatoAndSlcSequence(false);
            }

            return this.CreateAdapterSetModuleGranularRadioButton();
        }

        /// <summary>
        /// Creates the factor dependent update time adaptor for the property dialog.
        /// </summary>
        /// <param name="executeCytatoAndSlc">indicates whether the cytato and slc sequence should be executed before creating the adapter</param>
        /// <returns>a PropertyAdapter for the factor dependent update time check box</returns>
        internal PropertyAdapterBase CreateAdapterFactorDepUpdateTimeCheckBox(bool executeCytatoAndSlc)
        {
            // Default-connector variant of the factor-dependent checkbox adapter.
            if (executeCytatoAndSlc)
            {
                BL.ExecuteCytatoAndSlcSequence(false);
            }

            return this.CreateAndAddAdapter(this.IdFactorDepUpdateTimeCheckBox, DefaultConnectorBL, InitializeFactorDepUpdateTimeCheckBoxAdapter);
        }
        #endregion

        #region Automatic UpdateTime
        private object GetHandlerUpdateTimeRadioButton(IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Collapses the five modes to three values: TimeInCompReduced reads as TimeInRep,
            // PerModuleCommon reads as PerModuleLocal, and anything else reads as Automatic.
            if (blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInRep ||
                blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInCompReduced)
            {
                return Convert.ToByte(AttributeValues.PnUpdateTimeMode.TimeInRep);
            }
            else if (blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleLocal ||
                     blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleCommon)
            {
                return Convert.ToByte(AttributeValues.PnUpdateTimeMode.PerModuleLocal);
            }
            else
            {
                return Convert.ToByte(AttributeValues.PnUpdateTimeMode.Automatic);
            }
        }

        private void SetHandlerUpdateTimeRadioButton(object value, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Enum.Parse accepts the numeric string of the byte as well as a member name
            // (case-insensitive). For example, byte 0 becomes the member whose value is 0.
            var modeToBeSet = (AttributeValues.PnUpdateTimeMode)Enum.Parse(typeof(AttributeValues.PnUpdateTimeMode), value.ToString(), true);
            blWrapper.UpdateTimeMode = modeToBeSet;
        }

        #endregion

        #region UpdateTime

        private object GetHandlerAutomaticUpdateTimeTextBox(IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Shown in the read-only text box when the mode is not adjustable.
            return blWrapper.AutomaticUpdateTime;
        }

        private object GetHandlerAdjustableUpdateTimeComboBox(IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Only the two adjustable modes yield a formatted value; other modes show an empty
            // string.
            if (blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInRep ||
                blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInCompReduced)
            {
                return AttributeUtilities.GetUpdateTimeFormatted(blWrapper.UpdateTime);
            }

            return string.Empty;
        }

        private void SetHandlerAdjustableUpdateTimeComboBox(object value, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // An empty selection leaves the model unchanged.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            // Set before the write so the reduction-ratio event raised by this change does not
            // re-initialise the value the user just chose.
            m_SuppressInitUpdateTime = true;

            // Parsed with the invariant culture, so "2.000" becomes 2.0.
            blWrapper.SetAdjustableUpdateTime(Convert.ToSingle(value, CultureInfo.InvariantCulture));
            // Re-runs the sequence so values derived from the new update time are recomputed
            // before the watchdog controls refresh.
            BL.ExecuteCytatoAndSlcSequence(false);

            // Watchdog time and factor need to be recalculated, because the update time could be changed.
            RefreshControl(IdWatchdogTextBox);
            RefreshControl(IdWatchdogFactorComboBox);
        }

        protected bool SecondLevelValidationUpdateTime(object inputValue, IErrorInfo errorInfo, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Empty input or a missing errorInfo is accepted without checking. Errors are reported
            // through errorInfo with ErrorState.Internal, and every path returns true. A response
            // code not listed below leaves errorInfo untouched.
            if (string.IsNullOrEmpty(inputValue?.ToString()) || errorInfo == null)
            {
                return true;
            }

            var responseCode = blWrapper.SecondLevelValidationUpdateTime(Convert.ToSingle(inputValue, CultureInfo.InvariantCulture));
            switch (responseCode)
            {
                case UpdateTimeError.ValidationErrorNoUpdateTime:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorNoUpdateTime");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
                case UpdateTimeError.ValidationErrorUpdateTimeNotApplicable:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotApplicable");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
                case UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotEqualSendClock");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
            }

            return true;
        }

        private void OnErrorProviderRolloutInfoRequested(object sender, RolloutInfoEventArgs e)
        {
            // Only internal errors with text are expanded. A fresh help provider resolves the text
            // into HTML and image streams, and is disposed and reset to null straight after.
            if (e.OriginalErrorText != null && e.OriginalErrorState == ErrorState.Internal)
            {
                m_ToolTipInfoProvider?.Dispose();
                m_ToolTipInfoProvider = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();
                string htmlString;
                Dictionary<string, Stream> images;
                m_ToolTipInfoProvider.Resolve(e.OriginalErrorText.ToString(), null, out htmlString, out images);
                m_ToolTipInfoProvider.Dispose();
                m_ToolTipInfoProvider = null;
                e.ErrorState = ErrorState.Internal;
                e.ErrorText = htmlString;
                e.ImageStreams = images;
            }
        }

        #endregion

        #region FactorDepUpdateTime
        private IEnumerable<PropertyAdapterBase> CreateAdaptersFactorDepUpdateTimeCheckBox()
        {
            // One checkbox adapter per connector (or the default one).
            return this.CreateAndAddAdapters(this.IdFactorDepUpdateTimeCheckBox, this.InitializeFactorDepUpdateTimeCheckBoxAdapter);
        }

        private object GetHandlerFactorDepUpdateTimeCheckBox(PropertyAdapterBase info, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // A getter side effect: the adapter is disabled when the fixed update time mode is
            // disabled. Nothing in this method re-enables it.
            if (blWrapper.IsFixedUpdateTimeModeDisabled())
            {
                info.Enable = false;
            }

            // Checked for the reduced and the per-module-common modes, which are the
            // factor-dependent counterparts of TimeInRep and PerModuleLocal.
            return blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.TimeInCompReduced
                || blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleCommon;
        }

        private void SetHandlerFactorDepUpdateTimeCheckBox(object value, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            blWrapper.SetFactorDepUpdateTime(Convert.ToBoolean(value));
        }

        private void InitializeFactorDepUpdateTimeCheckBoxAdapter(string propertyName, EnableSharedThinPropertyAdapter prop, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            prop.PropertyType = typeof(bool);
            prop.GetHandler = p => this.GetHandlerFactorDepUpdateTimeCheckBox(p, blWrapper);
            prop.SetHandler = (p, v) => this.SetHandlerFactorDepUpdateTimeCheckBox(v, blWrapper);
            prop.Enable = blWrapper.ControllerSubmodule != null;
        }
        #endregion

        #region WatchdogFactor

        private IEnumerable<PropertyAdapterBase> CreateAdaptersWatchdogFactorComboBox()
        {
            return this.CreateAndAddAdapters(this.IdWatchdogFactorComboBox, (propertyName, prop, blWrapper) =>
                {
                    // The watchdog factor is exchanged as a long and validated per connector.
                    prop.PropertyType = typeof(long);
                    prop.GetHandler = p => this.GetHandlerWatchdogFactorComboBox(blWrapper);
                    prop.SetHandler = (p, v) => this.SetHandlerWatchdogFactorComboBox(v, blWrapper);
                    prop.PropertyValidationValidateValue = (o, context, info, errorInfo) => this.SecondLevelValidationWatchdogFactor(o, errorInfo, blWrapper);
                });
        }

        private object GetHandlerWatchdogFactorComboBox(IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            return blWrapper.WatchdogFactor;
        }

        private void SetHandlerWatchdogFactorComboBox(object value, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // An empty selection is ignored; other values are parsed with the invariant culture.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            blWrapper.SetWatchdogFactor(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }

        private bool SecondLevelValidationWatchdogFactor(object inputValue, IErrorInfo errorInfo, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // The returned string is used directly as the error description. An empty or null
            // string means the value is valid.
            var messageId = blWrapper.SecondLevelValidationWatchdogFactor(inputValue);
            if (!string.IsNullOrEmpty(messageId))
            {
                errorInfo.ErrorState = ErrorState.Internal;
                errorInfo.ErrorDescription = messageId;
            }
            return true;
        }

        #endregion

        #region WatchdogTime

        private IEnumerable<PropertyAdapterBase> CreateAdaptersWatchdogTextBox()
        {
            // Watchdog time is derived, so every per-connector text box is made read-only.
            var adapters = this.CreateTextBoxPropertyAdapters(this.IdWatchdogTextBox, this.GetHandlerWatchdogTextBox);
            foreach (var adapter in adapters)
            {
                adapter.ReadOnly = true;
            }

            return adapters;
        }

        private object GetHandlerWatchdogTextBox(PropertyAdapterBase info, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            // Always three decimals with the invariant culture, e.g. 12.5 shows as "12.500".
            return blWrapper.WatchdogTime.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        #region ExternalIoController

        /// <summary>
        /// Creates the property adapter for the external io controller setting.
        /// </summary>
        internal PropertyAdapterBase CreateAdapterExternalIoControllerComboBox()
        {
            // The external IO controller count is exchanged as uint. The adapter is also stored in
            // the indexer so refresh and enable helpers can find it.
            var propertyAdapter = new EnableSharedThinPropertyAdapter(this, ConfigObject.CoreObject)
            {
                PropertyName = IdExternalIoControllerComboBox,
                PropertyType = typeof(uint),
                GetHandler = GetHandlerExternalIoControllerComboBox,
                SetHandler = SetHandlerExternalIoControllerComboBox,
                DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle)
            };
            var externalIoControllers = BL.GetExternalIoControllerNumbers();

            // The &= keeps an earlier disable. A null or empty list of allowed counts also
            // disables the adapter.
            propertyAdapter.Enable &= externalIoControllers != null && externalIoControllers.Count > 0;
            propertyAdapter.NamedValues = externalIoControllers;
            propertyAdapter.PropertyValidationValidateValue = SecondLevelValidationExternalIoController;
            propertyAdapter.Refresh(PropertyChangedReason.SetPropertySource, true);
            base[IdExternalIoControllerComboBox] = propertyAdapter;
            return propertyAdapter;
        }

        private object GetHandlerExternalIoControllerComboBox(PropertyAdapterBase info)
        {
            return BL.NumberOfExternalIoControllers;
        }

        private void SetHandlerExternalIoControllerComboBox(PropertyAdapterBase info, object value)
        {
            // An empty selection is ignored; any other value is converted to uint.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            BL.SetNumberOfExternalIoControllers(Convert.ToUInt32(value));
        }

        private bool SecondLevelValidationExternalIoController(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // A non-empty message id marks the value as an internal error; the value is still
            // accepted.
            var messageId = BL.SecondLevelValidationNumberOfExternalIoControllers(inputValue);
            if (!string.IsNullOrEmpty(messageId))
            {
                errorInfo.ErrorState = ErrorState.Internal;
                errorInfo.ErrorDescription = messageId;
            }

            return true;
        }

        #endregion

        #region ExternalSendClock

        /// <summary>
        /// Creates the property adapter for the external send clock setting.
        /// </summary>
        internal PropertyAdapterBase CreateAdapterExternalSendClockTextBox()
        {
            // The send clock is exchanged as float, and its choices come from the supported send
            // clock factors.
            var propertyAdapter = new ExternalSendClockPropertyAdapter(this, ConfigObject.CoreObject, ConfigObject.HwcnBasicsFacade.WorkingContext)
            {
                PropertyName = IdExternalSendClockTextBox,
                PropertyType = typeof(float),
                GetHandler = GetHandlerExternalSendClockComboBox,
                SetHandler = SetHandlerExternalSendClockComboBox,
                DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle)
            };

            List<long> factors;
            var externalSendClocks = new List<NamedValue>();
            Utility.GetSupportedSendClockFactors12(this.ConfigObject, out factors);
            foreach (long factor in factors)
            {
                // Each factor is multiplied by 0.03125 and shown with three decimals; factor 32
                // gives "1.000" and factor 8 gives "0.250".
                var value = factor * 0.03125f;
                externalSendClocks.Add(new NamedValue((MultiLanguageString)value.ToString("0.000", CultureInfo.InvariantCulture), value));
            }

            propertyAdapter.NamedValues = externalSendClocks;
            propertyAdapter.Refresh(PropertyChangedReason.SetPropertySource, true);
            base[IdExternalSendClockTextBox] = propertyAdapter;

            return propertyAdapter;
        }

        private object GetHandlerExternalSendClockComboBox(PropertyAdapterBase info)
        {
            return BL.ExternalSendClock;
        }

        private void SetHandlerExternalSendClockComboBox(PropertyAdapterBase info, object value)
        {
            // The direct cast requires a boxed float; any other boxed type throws before the model
            // is touched.
            BL.ExternalSendClock = (float)value;

            // After the send clock change, each selected connector wrapper re-derives its update
            // time; then the whole view is rebuilt.
            ForeachAssignedConnector(null, (_, blWrapper) => blWrapper.InitUpdateTimeInNotAutomaticCase());

            ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
        }
        #endregion

        #region Controllers with Access

        /// <summary>
        /// Creates the property adapter for the controllers with access setting.
        /// </summary>
        internal PropertyAdapterBase CreateAdapterControllersWithAccessComboBox()
        {
            // Adapter for the number of controllers with access, exchanged as uint.
            var propertyAdapter = new EnableSharedThinPropertyAdapter(this, ConfigObject.CoreObject)
            {
                PropertyName = IdControllersWithAccessComboBox,
                PropertyType = typeof(uint),
                GetHandler = GetHandlerControllersWithAccesCombokBox,
                SetHandler = SetHandlerControllersWithAcceCombokBox,
                DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle)
            };
            var controllersWithAccesses = BL.GetARNumbers();

            // Disabled when the business logic offers no numbers; the result is used without a
            // null check.
            propertyAdapter.Enable &= controllersWithAccesses.Count > 0;
            propertyAdapter.NamedValues = controllersWithAccesses;
            propertyAdapter.PropertyValidationValidateValue = SecondLevelValidationControllersWithAccessComboBox;
            base[IdControllersWithAccessComboBox] = propertyAdapter;
            return propertyAdapter;
        }

        private object GetHandlerControllersWithAccesCombokBox(PropertyAdapterBase info)
        {
            var attributeAccessCode = new AttributeAccessCode();
            // Returns 1 when the attribute is absent.
            return ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", attributeAccessCode, 1u);
        }

        private void SetHandlerControllersWithAcceCombokBox(PropertyAdapterBase info, object value)
        {
            // Writes the attribute on the config object directly instead of going through the
            // business-logic wrapper.
            ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIoNumberOfAR", Convert.ToUInt32(value));
        }

        private bool SecondLevelValidationControllersWithAccessComboBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Same reporting rule as the other validators: the message id becomes the description
            // and the value is accepted.
            var messageId = BL.SecondLevelValidationControllersWithAccess(inputValue);
            if (!string.IsNullOrEmpty(messageId))
            {
                errorInfo.ErrorState = ErrorState.Internal;
                errorInfo.ErrorDescription = messageId;
            }

            return true;
        }

        #endregion
        #endregion

        #region InterfaceOptions page

        #region Creating adapters and loading UI

        internal void CreatePropertyAdaptersDeviceInterfaceOptions(IConfigPropertyContainer propertyContainer)
        {
            // The description callback uses the interface options resource table.
            var descriptionProviderCallback = CreateDescriptionProviderCallback(ConfigObject, s_DeviceInterfaceOptions);

            // Return if the pvc could not be created.
            if (!(propertyContainer is IPropertyContainer))
            {
                return;
            }

            // Return if the adapters have already been initialized.
            var container = propertyContainer as IPropertyContainer;
            if (container == null)
            {
                return;
            }

            // The page counts as populated only when all three checkbox adapters already exist.
            if (container.Properties != null && container.Properties.Contains(this.IdFastStartUpCheckBox)
                && container.Properties.Contains(this.IdEnforceLegacyLLDPCheckBox)
                && container.Properties.Contains(this.IdPnIoOptionalDeviceCheckbox))
            {
                return;
            }

            PropertyAdapterBase propertyAdapter = null;

            {
                // Fast start-up is enabled only when the default connector allows it, and is
                // revalidated right away.
                propertyAdapter = CreateIdFastStartUpCheckBox(descriptionProviderCallback);
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

                base[IdFastStartUpCheckBox].Enable = DefaultConnectorBL.IsFastStartUpEnabled();
                base[IdFastStartUpCheckBox].ReValidate();
            }

            propertyAdapter = this.CreateIdEnforceLegacyLLDPCheckBox(descriptionProviderCallback);
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            // The legacy LLDP checkbox becomes read-only when the interface does not report LLDP
            // no-D support (missing counts as unsupported).
            if (!ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLLDPNoDSupported", new AttributeAccessCode(), false))
            {
                propertyAdapter.ReadOnly = true;
            }

            // The optional-device helper adds its own adapter, built through the supplied factory
            // lambda.
            this.m_OptionalDeviceGUIDecentral.AddFeatureEnabledPropertyAdapter(propertyContainer, this.IdPnIoOptionalDeviceCheckbox, (propertyName, propertyType, getCallback, setCallback) => this.CreateThinPropertyAdapter(propertyName, propertyType, getCallback, setCallback) as ThinPropertyAdapter, descriptionProviderCallback);
        }

        private PropertyAdapterBase CreateIdFastStartUpCheckBox(DescriptionProviderCallback descriptionProviderCallback)
        {
            var propertyAdapter = this.CreateThinPropertyAdapter(this.IdFastStartUpCheckBox, typeof(bool), this.GetHandlerFastStartUpCheckBox, this.SetHandlerFastStartUpCheckBox);
            propertyAdapter.DescriptionProvider = descriptionProviderCallback;
            // The adapter refreshes when the start-up priority attribute changes elsewhere.
            this.RegisterForAttributeChange("PnIoDeviceFSUPriority", propertyAdapter);
            return propertyAdapter;
        }

        private PropertyAdapterBase CreateIdEnforceLegacyLLDPCheckBox(DescriptionProviderCallback descriptionProviderCallback)
        {
            var propertyAdapter = this.CreateThinPropertyAdapter(this.IdEnforceLegacyLLDPCheckBox, typeof(bool), this.GetHandlerEnforceLegacyLLDPCheckBox, this.SetHandlerEnforceLegacyLLDPCheckBox);
            propertyAdapter.DescriptionProvider = descriptionProviderCallback;

            return propertyAdapter;
        }

        #endregion

        #region Handlers for Interface options page

        private object GetHandlerFastStartUpCheckBox(PropertyAdapterBase info)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);
        }

        private void SetHandlerFastStartUpCheckBox(PropertyAdapterBase info, object value)
        {
            var fastStartUp = Convert.ToBoolean(value);
            // uint.MaxValue signals that no limit was hit; any smaller value is the exceeded
            // maximum count.
            var maxCount = FastStartupUtility.SetFastStartUp(BL.InterfaceSubmodule, fastStartUp);
            if (maxCount < uint.MaxValue)
            {
                var message = string.Format(Utility.GetResourceString("Msg_FAST_STARTUP_MAX_COUNT_EXCEEDED"), Utility.GetNameWithContainer(DefaultConnectorBL.ControllerSubmodule), maxCount);
                // The message box appears only when the engineering system state ANDed with 127 is
                // zero. For example, state 128 gives 0 and shows the box, while state 1 gives 1
                // and shows nothing.
                if (((int)ConfigObject.HwcnBasicsFacade.EngineeringSystemState & m_EngineeringSystemStateMask) == 0)
                {
                    MessageBox.Show(string.Empty, message, PNFunctions.Tooltip_FastStartUp, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    // Only after the message is shown is the checkbox forced back to false.
                    // Without the message, the refresh keeps the requested value.
                    fastStartUp = false;
                }

                base[IdFastStartUpCheckBox].Refresh(PropertyChangedReason.Value, fastStartUp);
                return;
            }

            // Unchecking re-evaluates whether the checkbox may stay enabled for the default
            // connector.
            if (!fastStartUp)
            {
                base[IdFastStartUpCheckBox].Enable = DefaultConnectorBL.IsFastStartUpEnabled();
                base[IdFastStartUpCheckBox].ReValidate();
            }
        }

        private object GetHandlerEnforceLegacyLLDPCheckBox(PropertyAdapterBase info)
        {
            var attributeAccessCode = new AttributeAccessCode();
            // Returns false when the attribute is absent.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLLDPLegacyEnforce", attributeAccessCode, false);
        }

        private void SetHandlerEnforceLegacyLLDPCheckBox(PropertyAdapterBase info, object value)
        {
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnLLDPLegacyEnforce", Convert.ToBoolean(value));
        }

        #endregion
        #endregion
        #region EventHandler
        void OnIsOptionalChanged(object sender, ConfigObjectEventArgs e)
        {
            // Re-runs validation of the optional-device checkbox when the optional flag changes on
            // the interface.
            base[IdPnIoOptionalDeviceCheckbox].ReValidate();
        }
        #endregion

        #region Redundancy Setting page
        internal void CreatePropertyAdaptersRedundancySettings(IConfigPropertyContainer propertyContainer)
        {
            // All redundancy adapters except the MRP domain combo box use this description
            // callback.
            var descriptionProviderCallback = CreateDescriptionProviderCallback(ConfigObject, s_MediaRedundancy);

            var propertyAdapter = this.CreateThinPropertyAdapter(this.IdMRPDomainComboBox, typeof(string), this.GetHandlerMRPDomainComboBox, this.SetHandlerMRPDomainComboBox, null, this.SecondLevelValidationMrpDomain);

            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
            base[IdMRPDomainComboBox].NamedValues = BL.GetMrpDomainNames();
            base[IdMRPDomainComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);
            // The domain is editable only when a domain name is set and alternative redundancy is
            // off.
            base[IdMRPDomainComboBox].Enable = !string.IsNullOrEmpty(BL.MRPDomainName) && !BL.AlternativeRedundancy;

            propertyAdapter = this.CreateThinPropertyAdapter(this.IdRedundancyRoleComboBox, typeof(uint), this.GetHandlerRedundancyRoleComboBox, this.SetHandlerRedundancyRoleComboBox, null, this.SecondLevelValidationRedundancyRole);

            propertyAdapter.DescriptionProvider = descriptionProviderCallback;
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
            base[IdRedundancyRoleComboBox].NamedValues = BL.GetSupportedMrpRoles();
            base[IdRedundancyRoleComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);

            propertyAdapter = this.CreateThinPropertyAdapter(this.IdRingPort1ComboBox, typeof(string), this.GetHandlerRingPort1ComboBox, this.SetHandlerRingPort1ComboBox, null, this.SecondLevelValidationRingPort1);

            propertyAdapter.DescriptionProvider = descriptionProviderCallback;
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            propertyAdapter = this.CreateThinPropertyAdapter(this.IdRingPort2ComboBox, typeof(string), this.GetHandlerRingPort2ComboBox, this.SetHandlerRingPort2ComboBox, null, this.SecondLevelValidationRingPort2);

            propertyAdapter.DescriptionProvider = descriptionProviderCallback;
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            // The business logic returns the selectable ports for ring port 1 at index 0 and for
            // ring port 2 at index 1.
            var findRingPorts = BL.FindRingPorts();
            base[IdRingPort1ComboBox].NamedValues = findRingPorts[0];
            base[IdRingPort2ComboBox].NamedValues = findRingPorts[1];

            base[IdRingPort1ComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);
            base[IdRingPort2ComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);

            // Runs after the role and ring port adapters exist, because these helpers read them
            // and return early when they are missing.
            this.SetEnabledStatusRedundancyRole();
            this.SetEnabledStatusRingPortComboBoxes();

            propertyAdapter = this.CreateThinPropertyAdapter(this.IdActivateDiagnosticsCheckBox, typeof(bool), this.GetHandlerDiagnosticsCheckBox, this.SetHandlerDiagnosticsCheckBox);
            propertyAdapter.DescriptionProvider = descriptionProviderCallback;

            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

            // The diagnostics checkbox refreshes when the diagnosis attribute changes.
            this.RegisterForAttributeChange("PnMrpDiagnosis", propertyAdapter);

            this.SetEnabledStatusActivateDiagnosticsCheckBox();

            {
                // Added even when ConstructXmlDialogContainingNode removed the matching control
                // from the page.
                propertyAdapter = this.CreateThinPropertyAdapter(this.IdAlternativeRedundancyCheckBox, typeof(bool), this.GetHandlerAlternativeRedundancyCheckBox, this.SetHandlerAlternativeRedundancyCheckBox);

                propertyAdapter.DescriptionProvider = descriptionProviderCallback;
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

                this.SetEnabledAlternativeRedundancyCheckBox();
            }

            // The button adapter has no handlers; MrpSettingsButtonCallback wires the click.
            propertyAdapter = this.CreateThinPropertyAdapter(this.IdMrpSettingsButton, typeof(bool), null, null, null);
            propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
        }

        private void OnMrpSettingsButtonPressed(object sender, EventArgs e)
        {
            if (ViewContext != null)
            {
                var mrpDomain = BL.MrpDomain;
                // The domain number forms the target section id, e.g. domain 2 gives
                // "secMrp_2_MainHeader".
                int domainNumber = DomainManagementUtility.GetNumberOfDomain(mrpDomain, BL.MRPDomainName);
                // Navigation targets the subnet linked to the MRP domain.
                var subNode = mrpDomain.CoreObject.GetLinkedObject((RelationId)(int)HwConfiguration.Model.DomainData.Subnet);
                string sectionId = "secMrp_" + domainNumber + "_MainHeader";
                GeneralUtilities.GotoSection(subNode, sectionId, string.Empty, ViewContext, @"LogicalNet", m_IdFrameGroupManager);
            }
        }

        private void AddProperties(IEnumerable<PropertyAdapterBase> props, IConfigPropertyContainer propertyContainer)
        {
            foreach (var propertyAdapter in props)
            {
                // Adds each adapter under its own name.
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
            }
        }

        private IEnumerable<PropertyAdapterBase> CreateAndAddAdapters(string propertyBaseName, Action<string, EnableSharedThinPropertyAdapter, IPnIOIFDecentralCycleTimesBLWrapper> initializeAdapter)
        {
            IList<PropertyAdapterBase> list = new List<PropertyAdapterBase>();
            // One adapter per connector (or the default one), each run through the same
            // initializer.
            this.ForeachAssignedConnector(propertyBaseName, (propertyName, blWrapper) => { var newAdapter = this.CreateAndAddAdapter(propertyName, blWrapper, initializeAdapter); list.Add(newAdapter); });
            return list;
        }

        private PropertyAdapterBase CreateAndAddAdapter(string propertyName, IPnIOIFDecentralCycleTimesBLWrapper blWrapper, Action<string, EnableSharedThinPropertyAdapter, IPnIOIFDecentralCycleTimesBLWrapper> initializeAdapter)
        {
            var prop = new EnableSharedThinPropertyAdapter(this, ConfigObject.CoreObject)
            {
                PropertyName = propertyName
            };

            // The initializer runs first and the IO cycle description provider is set afterwards,
            // so that provider replaces any set in the initializer.
            initializeAdapter(propertyName, prop, blWrapper);
            prop.DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle);
            // Storing the adapter in the indexer lets RefreshControl and the enable helpers find
            // it by its possibly suffixed name.
            this[propertyName] = prop;
            return prop;
        }

        private IEnumerable<PropertyAdapterBase> CreateTextBoxPropertyAdapters(string propertyBaseName, Func<PropertyAdapterBase, IPnIOIFDecentralCycleTimesBLWrapper, object> getHandler)
        {
            IList<PropertyAdapterBase> list = new List<PropertyAdapterBase>();
            // Per-connector text box adapters; each get handler is bound to its own connector
            // wrapper.
            this.ForeachAssignedConnector(propertyBaseName, (propertyName, blWrapper) => { var newAdapter = this.CreateTextBoxPropertyAdapter(propertyName, propertyAdapter => getHandler(propertyAdapter, blWrapper)); list.Add(newAdapter); });
            return list;
        }

        private PropertyAdapterBase CreateTextBoxPropertyAdapter(string propertyName, Func<PropertyAdapterBase, object> getHandler)
        {
            // With no set handler the text box only displays. Values use the IO cycle descriptions
            // and the millisecond unit.
            var adapter = this.CreateThinPropertyAdapter(propertyName, typeof(string), getHandler.Invoke, null);
            adapter.DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle);
            ((ThinPropertyAdapter)adapter).UnitTextValueProvider = () => new MultiLanguageString(m_HeadingMilliSeconds, typeof(PNFunctions));
            return adapter;
        }

        #endregion

        #region Handlers for Redundancy Settings page
        private object GetHandlerMRPDomainComboBox(PropertyAdapterBase info)
        {
            return BL.MRPDomainName;
        }

        private void SetHandlerMRPDomainComboBox(PropertyAdapterBase info, object value)
        {
            // A null selection is ignored.
            if (value == null)
            {
                return;
            }

            // After the domain changes, the whole property view is rebuilt.
            BL.SetDomainOnInterface(value);
            ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
        }

        private object GetHandlerRedundancyRoleComboBox(PropertyAdapterBase info)
        {
            return BL.RedundancyRole;
        }

        private void SetHandlerRedundancyRoleComboBox(PropertyAdapterBase info, object value)
        {
            // The value is parsed first, so an unknown role throws before anything is logged or
            // written.
            var newRedundancyRole = (AttributeValues.PnMrpRole)Enum.Parse(typeof(AttributeValues.PnMrpRole), value.ToString(), true);
            MrpEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out var deviceId, out var deviceName, out var interfaceName);
            MrpEventSource.Logger.MrpRoleChanged(deviceId, deviceName, interfaceName, this.ConfigObject.CoreObject.Id.ToString(), newRedundancyRole.ToString());
            BL.RedundancyRole = Convert.ToUInt32(value);
        }

        private bool SecondLevelValidationMrpDomain(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // An empty domain is the only case in which this validator returns false; the two
            // checks below report an error but still accept the value.
            if (string.IsNullOrEmpty(inputValue.ToString()))
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpDomainName;
                errorInfo.ErrorState = ErrorState.Internal;
                return false;
            }

            // The first failing check sets the message and ends the validation.
            if (!this.SecondLevelValidationDifferentMRPDomain())
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInstancesNotInTheSameDomain;
                errorInfo.ErrorState = ErrorState.Internal;
                return true;
            }

            if (!this.SecondLevelValidationOneBigRing())
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_SysRed_Same_Mrp_Domain_On_Interfaces_Of_R1_Device;
                errorInfo.ErrorState = ErrorState.Internal;
                return true;
            }

            return true;
        }

        private bool SecondLevelValidationDifferentMRPDomain()
        {
            return BL.SecondLevelValidationDifferentMRPDomainCheck();
        }

        private bool SecondLevelValidationOneBigRing()
        {
            // A new checker and its helpers are built on every validation call.
            IR1MrpAttributeUtility attributeUtility = new R1MrpAttributeUtility();
            IR1MrpNavigation navigation = new R1MrpNavigation(attributeUtility);

            IDecentralR1RingChecker ringChecker = new DecentralR1RingChecker(ConfigObject.CoreObject, attributeUtility, navigation);

            return ringChecker.CheckForOneBigRingInR1(false).IsConsistent;
        }

        private bool SecondLevelValidationRedundancyRole(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string[] ports;

            // Empty means no role error. The business logic may also return port names to insert
            // into the message.
            var retValue = BL.SecondLevelValidationRedundancyRole(inputValue, out ports, new MrpWithoutRoleInRingChecker(ConfigObject.CoreObject));

            if (retValue != MRPRedundancyRole.Empty)
            {
                // Port names fill the placeholders of the resource text, e.g. ports {"P1","P2"}
                // fill {0} and {1}.
                errorInfo.ErrorDescription = ports.IsNullOrEmpty()
                                                 ? Utility.GetResourceString(
                                                     GetResourceStringNameRedundancyRole(retValue))
                                                 : string.Format(Utility.GetResourceString(
                                                     GetResourceStringNameRedundancyRole(retValue)),ports);
                errorInfo.ErrorState = ErrorState.Internal;
            }

            return true;
        }

        private string GetResourceStringNameRedundancyRole(MRPRedundancyRole mRPRedundancyRole)
        {
            // Maps each role error to its message resource key; other values get an empty key.
            switch (mRPRedundancyRole)
            {
                case MRPRedundancyRole.Mrp_NoNetwork:
                    {
                        return "Msg_Mrp_NoNetwork";
                    }

                case MRPRedundancyRole.Mrp_MaxSizeExceeded:
                    {
                        return "Msg_Mrp_MaxSizeExceeded";
                    }

                case MRPRedundancyRole.Mrp_MoreThanOneManager:
                    {
                        return "Msg_Mrp_MoreThanOneManager";
                    }

                case MRPRedundancyRole.Mrp_ManagerAndManagerAuto:
                    {
                        return "Msg_Mrp_ManagerAndManagerAuto";
                    }

                case MRPRedundancyRole.Mrp_NoManager:
                    {
                        return "Msg_Mrp_NoManager";
                    }

                case MRPRedundancyRole.Mrp_WithoutRoleInRing:
                    {
                        return "Msg_Mrp_WithoutRoleInRing";
                    }

                default:
                    {
                        return string.Empty;
                    }
            }
        }

        private object GetHandlerRingPort1ComboBox(PropertyAdapterBase info)
        {
            // Returns null when no first ring port is selected, otherwise the port name without
            // the device name.
            var port = BL.GetRingPort(1);
            return port == null ? null : port.ConfigObject.GetPortNameWithoutDeviceName();
        }

        private void SetHandlerRingPort1ComboBox(PropertyAdapterBase info, object value)
        {
            // Diagnostics availability depends on the selected ports, so it is re-evaluated after
            // each change.
            BL.SetRingPortToValue(1, value);
            this.SetEnabledStatusActivateDiagnosticsCheckBox();
        }

        private bool SecondLevelValidationRingPort1(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return this.RingPortValidation(inputValue, 1, errorInfo);
        }

        private object GetHandlerRingPort2ComboBox(PropertyAdapterBase info)
        {
            var port = BL.GetRingPort(2);
            return port == null ? null : port.ConfigObject.GetPortNameWithoutDeviceName();
        }

        private void SetHandlerRingPort2ComboBox(PropertyAdapterBase info, object value)
        {
            BL.SetRingPortToValue(2, value);
            this.SetEnabledStatusActivateDiagnosticsCheckBox();
        }

        /// <summary>
        /// With no ports selected, any input is accepted. Input that is not an object id is treated
        /// as a display name and both port lists are reloaded. When the business logic reports the
        /// same port twice, the error is set here and mirrored onto the other combo box.
        /// </summary>
        private bool RingPortValidation(object inputValue, int ringPortNumber, IErrorInfo errorInfo)
        {
            ReadOnlyCollection<IConfigObject> selectedRingPorts = BL.SelectedRingPorts;

            if (selectedRingPorts == null || selectedRingPorts.Count == 0)
            {
                return true;
            }

            ObjectId targetRingPort;
            string compareString = string.Empty;
            bool isKeyString = false;

            if (!ObjectId.TryParse(inputValue.ToString(), out targetRingPort))
            {
                compareString = inputValue.ToString();
                isKeyString = true;
                var ringPorts = BL.FindRingPorts();
                base[IdRingPort1ComboBox].NamedValues = ringPorts[0];
                base[IdRingPort2ComboBox].NamedValues = ringPorts[1];
                base[IdRingPort1ComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);
                base[IdRingPort2ComboBox].Refresh(PropertyChangedReason.SetPropertySource, true);
            }

            if (BL.SecondLevelValidationRingPort(isKeyString, ringPortNumber, targetRingPort, compareString))
            {
                errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_SamePortSelected");
                errorInfo.ErrorState = ErrorState.Internal;
            }

            var otherRingPortComboBoxId = ringPortNumber == 1 ? this.IdRingPort2ComboBox : this.IdRingPort1ComboBox;
            // Refreshing the other combo box with the same errorInfo shows the same error state on
            // both ring port controls.
            base[otherRingPortComboBoxId].Refresh(PropertyChangedReason.Validation, true, errorInfo);
            return true;
        }

        private bool SecondLevelValidationRingPort2(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return this.RingPortValidation(inputValue, 2, errorInfo);
        }

        private object GetHandlerDiagnosticsCheckBox(PropertyAdapterBase info)
        {
            return BL.MrpDiagnosis;
        }

        private void SetHandlerDiagnosticsCheckBox(PropertyAdapterBase info, object value)
        {
            // The change is logged before the diagnosis flag is written.
            MrpEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out var deviceId, out var deviceName, out var interfaceName);
            MrpEventSource.Logger.MrpDiagnosticsInterruptsChanged(deviceId, deviceName, interfaceName, this.ConfigObject.CoreObject.Id.ToString(), value.ToString());
            BL.MrpDiagnosis = Convert.ToBoolean(value);
        }

        private object GetHandlerAlternativeRedundancyCheckBox(PropertyAdapterBase info)
        {
            return BL.AlternativeRedundancy;
        }

        private void SetHandlerAlternativeRedundancyCheckBox(PropertyAdapterBase info, object value)
        {
            var alternativeRedundancy = Convert.ToBoolean(value);

            BL.AlternativeRedundancy = alternativeRedundancy;

            // Turning alternative redundancy on fully refreshes the role combo box.
            if (alternativeRedundancy)
            {
                base[IdRedundancyRoleComboBox].Refresh(PropertyChangedReason.All, true);
            }
        }

        #endregion

        #region Init Methods

        protected virtual void InitializeUpdateTimeComboBox()
        {
            // Reloads the update time list of each connector's combo box that exists; missing
            // adapters are skipped.
            ForeachAssignedConnector(this.IdAdjustableUpdateTimeComboBox,
                                     (propertyName, blWrapper) =>
                                     {
                                         if (this[propertyName] != null)
                                         {
                                             var updateTimes = blWrapper.GetUpdateTimes();
                                             this[propertyName].NamedValues = updateTimes;

                                             this[propertyName]
                                                 .Refresh(PropertyChangedReason.SetPropertySource,
                                                          true);
                                         }
                                     });
        }

        protected virtual void InitializeWatchDogFactorComboBox()
        {
            // Applies the per-connector reload below to each watchdog factor combo box.
            ForeachAssignedConnector(this.IdWatchdogFactorComboBox,
                                     (propertyName, blWrapper) =>
                                     {
                                         InitializeWatchDogFactorComboBox(propertyName, blWrapper);
                                     });
        }

        private void InitializeWatchDogFactorComboBox(string propertyName, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            var prop = this[propertyName];
            if (prop != null)
            {
                var watchdogFactors = blWrapper.GetWatchDogFactors();
                // &= never re-enables the combo box; an empty or null factor list disables it.
                prop.Enable &= watchdogFactors != null && watchdogFactors.Count > 0;
                prop.NamedValues = watchdogFactors;
                prop.Refresh(PropertyChangedReason.SetPropertySource, true);
            }
        }
        #endregion

        #region IRT Event Handlers

        private void OnReductionRatioChanged(object sender, ConfigObjectEventArgs e)
        {
            // In PISD the sender selects the connector wrapper; otherwise the default connector is
            // used.
            var blWrapper = GetBlWrapperFromSender(sender);
            // An undo restores the user-adjusted values and refreshes the update time and watchdog
            // displays.
            if (e.CreatedDuringUndo)
            {
                blWrapper.UpdateUserAdjustedValuesDuringUndo();
                RefreshControl(IdAdjustableUpdateTimeComboBox);
                RefreshControl(IdWatchdogTextBox);
            }
            else
            {
                // In automatic mode nothing happens and m_SuppressInitUpdateTime is left as it is.
                if (blWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Automatic)
                {
                    // A change the user made through the combo box skips the re-initialisation
                    // once. For example, picking "2.000" sets the flag, the resulting event skips,
                    // and the next external change re-initialises again.
                    if (!m_SuppressInitUpdateTime)
                    {
                        blWrapper.InitUpdateTimeInNotAutomaticCase();
                        ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
                    }

                    m_SuppressInitUpdateTime = false;
                }
            }
        }

        private void OnIrtSyncRoleChanged(object sender, ConfigObjectEventArgs e)
        {
            // Sync role changes from undo are ignored here.
            if (!e.CreatedDuringUndo)
            {
                UpdateIoCycleVariables();
            }
        }

        private void OnPnIoDeviceFSUPriorityChanged(object sender, ConfigObjectEventArgs args)
        {
            // Only undo needs a refresh; normal edits already go through the checkbox adapter.
            if (args.CreatedDuringUndo)
            {
                RefreshControl(IdFastStartUpCheckBox);
            }
        }

        private void OnWatchdogFactorChanged(object sender, ConfigObjectEventArgs e)
        {
            // The watchdog factor affects the watchdog time, so the cycle controls are refreshed.
            UpdateIoCycleVariables();
        }

        private void OnUpdateTimeModeChanged(object sender, ConfigObjectEventArgs e)
        {
            // A mode change rebuilds the view, which also lets
            // CreateAppropriateAdapterAdjustableUpdateTimeComboBox choose between combo box and
            // text box again.
            if (base.PvcWrapper != null)
            {
                ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
            }
        }

        protected virtual void UpdateIoCycleVariables()
        {
            // The combo box is read-only outside the two adjustable modes, and the
            // factor-dependent checkbox is enabled unless the mode is Automatic; both rules apply
            // per connector.
            SetReadOnlyControl(IdAdjustableUpdateTimeComboBox,
                blWrapper => blWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.TimeInRep 
                && blWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.TimeInCompReduced);
            SetEnableControl(IdFactorDepUpdateTimeCheckBox,
                blWrapper => blWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Automatic);
            // Refreshes all five cycle-time controls per connector so they show the new values.
            RefreshControl(IdAutomaticUpdateTimeRadioButton);
            RefreshControl(IdAdjustableUpdateTimeComboBox);
            RefreshControl(IdFactorDepUpdateTimeCheckBox);
            RefreshControl(IdWatchdogFactorComboBox);
            RefreshControl(IdWatchdogTextBox);
        }

        #endregion

        #region Configuration Event Handlers

        private void OnIoSystemAdded(object sender, ConfigObjectEventArgs e)
        {
            var linkCreatedArgs = e as LinkCreatedEventArgs;
            // Only links to master system objects rebuild the view; other link events are ignored.
            if (linkCreatedArgs != null
                && base.PvcWrapper != null
                && linkCreatedArgs.AddedObject != null
                && linkCreatedArgs.AddedObject.ConfigObjectType != null
                && linkCreatedArgs.AddedObject.ConfigObjectType.ObjectType == HwConfiguration.Model.MastersystemData.FullName)
            {
                ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
            }
        }

        private void OnIoSystemRemoved(object sender, ConfigObjectEventArgs e)
        {
            var linkDeletedArgs = e as LinkDeletedEventArgs;
            // Mirror of OnIoSystemAdded for removed links.
            if (linkDeletedArgs != null
                && base.PvcWrapper != null
                && linkDeletedArgs.RemovedObject != null
                && linkDeletedArgs.RemovedObject.ConfigObjectType != null
                && linkDeletedArgs.RemovedObject.ConfigObjectType.ObjectType == HwConfiguration.Model.MastersystemData.FullName)
            {
                ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
            }
        }

        private void OnAssignedConnectorsChanged(object sender, EventArgs e)
        {
            ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
        }

        private void OnControllerNameChanged(object sender, EventArgs e)
        {
            // Controller names are used as page titles and tree texts only in PISD.
            if (BL.IsPisdUseCase)
            {
                ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
            }
        }

        private void OnDefaultConnectorChanged(object sender, EventArgs e)
        {
            ((IPropertyViewUpdate)base.PvcWrapper).UpdatePropertyView();
        }

        #endregion

        #region Redundancy settings page

        private void OnMrpDomainChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            // The role list depends on the domain, so both controls are refreshed.
            RefreshControl(IdMRPDomainComboBox);
            RefreshControl(IdRedundancyRoleComboBox);
        }

        private void OnMrpRoleChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            // The enabled states of the ports, diagnostics, role and alternative redundancy all
            // depend on the role, so each is re-evaluated.
            RefreshControl(IdRedundancyRoleComboBox);
            SetEnabledStatusRingPortComboBoxes();
            SetEnabledStatusActivateDiagnosticsCheckBox();
            SetEnabledStatusRedundancyRole();
            SetEnabledAlternativeRedundancyCheckBox();
        }

        private void OnAlternativeRedundancyChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            SetEnabledStatusRingPortComboBoxes();
            SetEnabledStatusActivateDiagnosticsCheckBox();
            SetEnabledStatusRedundancyRole();
            SetEnabledStatusMrpDomainComboBox();
        }

        private void OnSelectedRingPortChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            // Only undo reaches the refresh; normal edits already re-evaluate in the set handlers.
            if (!eventArgs.CreatedDuringUndo)
            {
                return;
            }

            this.RefreshControl(IdRingPort1ComboBox);
            this.RefreshControl(IdRingPort2ComboBox);
            this.SetEnabledStatusActivateDiagnosticsCheckBox();
            this.SetEnabledAlternativeRedundancyCheckBox();
        }

        private void SetEnabledStatusRedundancyRole()
        {
            if (this[IdRedundancyRoleComboBox] == null)
            {
                return;
            }

            // The current role is read from the adapter. Alternative redundancy disables the combo
            // box, and an undefined role keeps it enabled only when an ACF MRP domain exists.
            var redundancyRole = (AttributeValues.PnMrpRole)Enum.Parse(typeof(AttributeValues.PnMrpRole), this[IdRedundancyRoleComboBox].PropertyValue.ToString());
            if (BL.AlternativeRedundancy)
            {
                this[IdRedundancyRoleComboBox].Enable = false;
            }
            else if (redundancyRole == AttributeValues.PnMrpRole.RoleNotDefined)
            {
                this[IdRedundancyRoleComboBox].Enable = BL.AcfMrpDomain != null;
            }
            else
            {
                this[IdRedundancyRoleComboBox].Enable = true;
            }
        }

        private void SetEnabledStatusMrpDomainComboBox()
        {
            var mrpDomainComboBox = this[this.IdMRPDomainComboBox];
            if (mrpDomainComboBox == null)
            {
                return;
            }

            // Disabled whenever alternative redundancy is on.
            mrpDomainComboBox.Enable = !BL.AlternativeRedundancy;
        }

        private void SetEnabledStatusRingPortComboBoxes()
        {
            // Both ring port adapters must exist; otherwise nothing changes.
            if ((this[IdRingPort1ComboBox] == null) || (this[IdRingPort2ComboBox] == null))
            {
                return;
            }

            // A missing role adapter counts as RoleNotDefined, which disables both ports.
            var redundancyRole = AttributeValues.PnMrpRole.RoleNotDefined;
            var redundancyRoleComboboxSetting = this[IdRedundancyRoleComboBox];
            if (redundancyRoleComboboxSetting != null)
            {
                redundancyRole = (AttributeValues.PnMrpRole)Enum.Parse(typeof(AttributeValues.PnMrpRole), redundancyRoleComboboxSetting.PropertyValue.ToString());
            }

            // With a defined role, lists of 2 and 2 entries keep both ports read-only. If either
            // list has 3 or more entries, a port is editable when the business logic says it
            // supports ring configuration.
            var portListsThereButNoPossibility = this[IdRingPort1ComboBox].NamedValues.Count > 2 || this[IdRingPort2ComboBox].NamedValues.Count > 2;
            var enableState = redundancyRole != AttributeValues.PnMrpRole.RoleNotDefined;
            this[IdRingPort1ComboBox].Enable = enableState;
            this[IdRingPort2ComboBox].Enable = enableState;
            this[IdRingPort1ComboBox].ReadOnly = !(enableState && portListsThereButNoPossibility && BL.PnMrpSupportsRingConfig(1));
            this[IdRingPort2ComboBox].ReadOnly = !(enableState && portListsThereButNoPossibility && BL.PnMrpSupportsRingConfig(2));
        }

        private void SetEnabledStatusActivateDiagnosticsCheckBox()
        {
            if (this[IdActivateDiagnosticsCheckBox] == null)
            {
                return;
            }

            var redundancyRole = AttributeValues.PnMrpRole.RoleNotDefined;
            var redundancyRoleComboboxSetting = this[IdRedundancyRoleComboBox];
            if (redundancyRoleComboboxSetting != null)
            {
                redundancyRole = (AttributeValues.PnMrpRole)Enum.Parse(typeof(AttributeValues.PnMrpRole), redundancyRoleComboboxSetting.PropertyValue.ToString());
            }

            // An undefined role forces the diagnosis value to false and disables the checkbox.
            if (redundancyRole == AttributeValues.PnMrpRole.RoleNotDefined)
            {
                this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
                this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.EnumChanged, false);
                this[IdActivateDiagnosticsCheckBox].Enable = false;
            }
            else
            {
                // With a defined role, the checkbox follows the selected ports' diagnosis support,
                // and the value is cleared when that support is missing.
                var enableState = BL.SelectedRingPortsSupportDiagnosis();
                if (!enableState)
                {
                    this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
                    this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.EnumChanged, false);
                }

                this[IdActivateDiagnosticsCheckBox].Enable = enableState;
            }
        }

        private void SetEnabledAlternativeRedundancyCheckBox()
        {
            if (base[IdAlternativeRedundancyCheckBox] == null)
            {
                return;
            }

            // Enabled only when an ACF MRP domain exists.
            base[IdAlternativeRedundancyCheckBox].Enable = (BL.AcfMrpDomain != null);
        }

        #endregion Redundancy settings page

        #region Miscellaneous
        protected void RefreshControl(string controlId)
        {
                // Refreshes each connector's adapter for the id; adapters that do not exist are
                // skipped.
                ForeachAssignedConnector(controlId,
                                         (adaptedControlId, blWrapper) =>
                                         {
                                             if (this[adaptedControlId] != null)
                                             {
                                                 this[adaptedControlId]
                                                    .Refresh(PropertyChangedReason.All,
                                                             false);
                                             }
                                         });
        }

        /// <summary>
        /// The bool overloads act on the exact id only and do not fan out per connector.
        /// </summary>
        protected void SetEnableControl(string controlId, bool enabled)
        {
            if (this[controlId] != null)
            {
                this[controlId].Enable = enabled;
            }
        }

        protected void SetEnableControl(string controlId, Func<IPnIOIFDecentralCycleTimesBLWrapper, bool> getEnabledState)
        {
            if (getEnabledState == null)
                return;

            // Evaluates the enabled rule against each adapter's own connector wrapper.
            ForeachAssignedConnector(controlId,
                                     (adaptedControlId, blWrapper) =>
                                     {
                                         if (this[adaptedControlId] != null)
                                         {
                                             this[adaptedControlId].Enable =
                                                 getEnabledState(blWrapper);
                                         }
                                     });
        }

        protected void SetReadOnlyControl(string controlId, bool readOnly)
        {
            if (this[controlId] != null)
            {
                this[controlId].ReadOnly = readOnly;
            }
        }

        private void SetReadOnlyControl(string controlId, Func<IPnIOIFDecentralCycleTimesBLWrapper, bool> getReadOnlyState)
        {
            if (getReadOnlyState == null)
                return;

            // Same fan-out as SetEnableControl, applied to ReadOnly.
            ForeachAssignedConnector(controlId,
                                     (adaptedControlId, blWrapper) =>
                                     {
                                         if (this[adaptedControlId] != null)
                                         {
                                             this[adaptedControlId].ReadOnly =
                                                 getReadOnlyState(blWrapper);
                                         }
                                     });
        }

        protected void CreateMessage(string messageId, params object[] parameters)
        {
            // Logs to the feedback service with display strategy Both, no location navigator and
            // no persistence, forwarding the parameters to the message.
            this.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext.Log(
                "PnFunctionsInterfaceSubmodulesFeedback", //MessageResources
                messageId, //MasterKey
                DisplayStrategy.Both, //DisplayStrategy
                new MessageCellParameters(null, //LocationNavigator
                    string.Empty, //Description
                    false, //Persistence
                    parameters //Message Parameters
                    ));
        }

        private bool IsConnectorSpecificPropertyName(string propertyName)
        {
            // Exact match against prefix plus name, and only in the PISD use case, so suffixed ids
            // do not match here.
            if (BL.IsPisdUseCase)
            {
                foreach (var cntrlId in s_ConnectorSpecificProperties)
                {
                    if (base.ControlPrefix + cntrlId == propertyName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsConnectorSpecificControlId(string controlId)
        {
            // Prefix match, so suffixed ids count. For example, "<prefix>WatchdogTextBox_7" starts
            // with "<prefix>WatchdogTextBox".
            if (BL.IsPisdUseCase)
            {
                foreach(var property in s_ConnectorSpecificProperties)
                {
                    if (controlId.StartsWith(base.ControlPrefix + property))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private string GetBaseNameOfPisdDependentControlId(string controlId)
        {
            // Returns the first prefixed base id the control id starts with, or null outside PISD
            // or when none matches.
            if (BL.IsPisdUseCase)
            {
                foreach (var property in s_ConnectorSpecificProperties)
                {
                    var propertyBaseName = base.ControlPrefix + property;
                    if (controlId.StartsWith(propertyBaseName))
                    {
                        return propertyBaseName;
                    }
                }
            }
            return null;
        }

        private IPnIOIFDecentralCycleTimesBLWrapper GetBlWrapperFromSender(object sender)
        {
            // A sender that is not an IConfigBase, or any sender outside PISD, falls back to the
            // default connector.
            if (BL.IsPisdUseCase)
            {
                var senderObject = sender as IConfigBase;
                if (senderObject != null)
                {
                    return this.BL_PisdToggleOn.GetConnectorBL(senderObject.CoreObject.Id);
                }
            }
            
            return this.DefaultConnectorBL;
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether the interface is shared I-device capable.
        /// </summary>
        private bool IsSharedIDeviceCapable => DomainObjectFactorySID.FromInterfaceSubmodule(m_Interface).IsSharedIDeviceCapable;
        #region Error Handling       

        /// <summary>
        /// The closure captures the config object and the resource table. It always passes a
        /// heading callback that supplies the interface heading resource.
        /// </summary>
        private DescriptionProviderCallback CreateDescriptionProviderCallback(IConfigBase configObject, IDictionary<string, string> propertyResourceLinker)
        {
            return (IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText) =>
                DescriptionProviderTemplate(propertyAdapter, command, () => new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions)), propertyResourceLinker,
                    configObject, out simpleDescription, out detailedDescription, out tooltipText);
        }

        private void DescriptionProviderTemplate(IPropertyAdapter propertyAdapter, ICommand command, Func<MultiLanguageString> firstParameter, IDictionary<string, string> propertyResourceLinker, IConfigBase configObject,
             out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Without a command the key is empty, which normally finds no resource and yields the
            // "default" texts.
            var key = command == null ? string.Empty : propertyAdapter.PropertyName;

            if (firstParameter == null)
            {
                key = string.Empty;
            }

            string resourceString;
            var foundResource = propertyResourceLinker.TryGetValue(key, out resourceString);
            // Suffixed per-connector ids fall back to their base id. For example,
            // "<prefix>WatchdogFactorComboBox_7" resolves through "<prefix>WatchdogFactorComboBox"
            // to "Heading_WatchdogFactorPre".
            if (!foundResource && IsConnectorSpecificControlId(key))
            {
                var baseControlId = GetBaseNameOfPisdDependentControlId(key);
                if (baseControlId != null)
                {
                    foundResource = propertyResourceLinker.TryGetValue(baseControlId, out resourceString);
                }
            }

            if (!foundResource)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
            else
            {
                // Matched by suffix, so per-connector and plain ids take the same special branch.
                if (key.EndsWith("ControllersWithAccessComboBox"))
                {
                    // The PropertyName "ControllersWithAccessComboBox" would result in the Undo string
                    // Undo_ControllersWithAccess - which was not introduced... For the default connector
                    // however there is an existing Undo string Undo_SharedIDeviceControllersNumber.
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions),
                                                                Utility.GetResourceString(
                                                                    "Undo_SharedIDeviceControllersNumber"),
                                                                firstParameter != null ? firstParameter() : String.Empty,
                                                                AttributeUtilities.GetName(configObject));
                }
                else if (key.EndsWith("ExternalSendClockComboBox"))
                {
                    //Undo text for changing the external send clock needs to have a special undo string.
                    //Undo replaces FactorIndex by direct values => changing data with "Undo" creates clocks which can not
                    // be parameterized in GUI. This error case is validated by S7 Checker
                    var station = NavigationUtilities.GetContainer(configObject.ConfigObject.CoreObject);
                    // The undo text names the containing station, or uses an empty name when there
                    // is none.
                    var stationName = station == null ? string.Empty : AttributeUtilities.GetName(station);
                    simpleDescription = new MultiLanguageString("Undo_ExternalSendClock", typeof(PNFunctions), stationName);
                }
                else
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions),
                                                                Utility.GetResourceString(resourceString),
                                                                firstParameter != null ? firstParameter() : String.Empty,
                                                                AttributeUtilities.GetName(configObject));
                }

                // Detailed description and tooltip are fixed strings whenever a resource was
                // found.
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
        }
        #region ToolTip Methods

        private void OnToolTipRequest(object sender, ToolTipInfoEventArgs e)
        {
            var control = sender as Control;

            if (control == null)
            {
                return;
            }

            // Create new tool tip info for the specified control
            var toolTipInfo = new ToolTipInfo((MultiLanguageString)string.Empty, string.Empty);
            string toolTipTextTemplate;
            string tagName;

            TipInfo tipInfo;
            // Only the two ring port combo boxes get text; any other control receives an empty
            // tooltip.
            var interfaces = BL.SelectedRingPorts;
            if (control.Name == this.IdRingPort1ComboBox)
            {
                toolTipTextTemplate = Utility.GetResourceString("Tooltip_RingPort1");
                tagName = string.Empty;
                // Ring port 1 shows the first selected port's name, or an empty name when none is
                // selected.
                if (interfaces != null && interfaces.Count > 0)
                {
                    tagName = interfaces[0].ConfigObject.GetPortNameWithoutDeviceName();
                }

                toolTipInfo.ToolTipStandardText = string.Format(toolTipTextTemplate, tagName);
                m_ToolTipInfoProvider?.Dispose();
                // A fresh help provider resolves the cascaded help for this tooltip and is
                // disposed and reset to null right after.
                m_ToolTipInfoProvider = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();
                m_ToolTipInfoProvider.TryResolve("oh-hlp:CTHWC/8121", null,out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
                m_ToolTipInfoProvider.Dispose();
                m_ToolTipInfoProvider = null;
            }
            else if (control.Name == this.IdRingPort2ComboBox)
            {
                toolTipTextTemplate = Utility.GetResourceString("Tooltip_RingPort2");
                tagName = string.Empty;
                // Ring port 2 shows the second selected port, falls back to the first when only
                // one is selected, and shows an empty name when none is.
                if (interfaces != null)
                {
                    if (interfaces.Count > 1)
                    {
                        tagName = interfaces[1].ConfigObject.GetPortNameWithoutDeviceName();
                    }
                    else if (interfaces.Count > 0)
                    {
                        tagName = interfaces[0].ConfigObject.GetPortNameWithoutDeviceName();
                    }
                }

                toolTipInfo.ToolTipStandardText = string.Format(toolTipTextTemplate, tagName);
                m_ToolTipInfoProvider?.Dispose();
                m_ToolTipInfoProvider = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();
                m_ToolTipInfoProvider.TryResolve("oh-hlp:CTHWC/8122", null, out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
                m_ToolTipInfoProvider.Dispose();
                m_ToolTipInfoProvider = null;
            }

            e.ToolTipText = toolTipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = toolTipInfo.CascadedTipInfo;
        }

        /// <summary>
        /// A null sender throws, and a non-Control sender is ignored. Otherwise the stored tooltip
        /// is dropped and unhooked from tooltip requests, and this handler detaches itself.
        /// </summary>
        private void OnControlDisposed(object sender, EventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            var referenceControl = sender as Control;
            if (referenceControl == null)
            {
                return;
            }

            if (m_ToolTipsInfo.ContainsKey(referenceControl.Name))
            {
                var toolTip = m_ToolTipsInfo[referenceControl.Name];
                m_ToolTipsInfo.Remove(referenceControl.Name);
                if (toolTip != null)
                {
                    toolTip.ToolTipInfoRequest -= OnToolTipRequest;
                }
            }

            referenceControl.Disposed -= OnControlDisposed;
        }

        #endregion

        #region Module Granular

        /// <summary>
        /// Method that adds the data to the module granular grid and adjusts its columns.
        /// </summary>
        private void InitializeGridData()
        {
            var sharedColumn = new MultiLanguageString("Heading_SharedColumn_Name", typeof(PNFunctions));

            // Nothing is built when the grid, its bodies or the view data are missing or already
            // disposed.
            if (this.m_SubmoduleGranularGrid == null)
            {
                return;
            }

            if (m_SubmoduleGranularGrid.Bodies == null)
            {
                return;
            }

            if (this.m_SubmoduleGranularViewData == null || m_SubmoduleGranularGrid == null || this.m_SubmoduleGranularViewData.IsDisposed || this.m_SubmoduleGranularGrid.BaseControl.IsDisposed)
            {
                return;
            }

            ICoreObject cpu = null;
            // The CPU is the container of the first interface of the assigned masters; it stays
            // null when either lookup finds nothing.
            var associatedCPU = ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(ConfigObject.GetParent().CoreObject, LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");

            if (associatedCPU != null && associatedCPU.Count != 0)
            {
                var container = ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(associatedCPU[0], LinkNavigator.LinkNavigatorNamespace, "GetContainerStatic");
                if (container != null && container.Count != 0)
                {
                    cpu = container[0];
                }
            }

            this.m_SubmoduleGranularGrid.BeginUpdate();
            var accessList = SubmoduleGranularGUI.GetAccessList(ConfigObject.CoreObject);
            // EndUpdate is also called on this early return, so the grid is not left in update
            // mode.
            if (accessList == null)
            {
                this.m_SubmoduleGranularGrid.EndUpdate();
                return;
            }

            // The data source is cleared before rebuilding, so rows do not accumulate across
            // calls.
            this.m_SubmoduleGranularViewData.DataSource.Clear();
            // Starts at level 0 with the root access object, so its children become level 1 rows.
            this.BuildTree(accessList, null, 0, cpu, true);
            this.m_SubmoduleGranularViewData.UpdateView();
            this.m_SubmoduleGranularViewData.ExpandAllRows();
            this.m_SubmoduleGranularGrid.EndUpdate();
            m_SubmoduleGranularGrid.Bodies[0].Rebuild();
            m_SubmoduleGranularGrid.Bodies[0].OptimizeColumns(Automation.UI.Controls.Grid.AreaDescription.AllColumns);
            //Limit the width of the shared column
            int MaxwidthSharedColumn = 303;

            // The shared column is first sized to fit, then capped at 303; a fitted width of 350
            // becomes 303 and 250 stays 250.
            if (m_SubmoduleGranularGrid.Bodies[0].Columns[sharedColumn.ToString()].Width > MaxwidthSharedColumn)
            {
                m_SubmoduleGranularGrid.Bodies[0].Columns[sharedColumn.ToString()].Width = MaxwidthSharedColumn;
            }

            // The shared column is looked up by the text of its localized heading and is made
            // read-only.
            m_SubmoduleGranularGrid.Bodies[0].Columns[sharedColumn.ToString()].ReadOnly = true;
        }

        private void BuildTree(SharedAccessObjectWrapper actual, ModuleGranularGridItem actualGridItem, int level, ICoreObject cpu,
            bool isCPUSupportShared)
        {
            // Each item gets its own new mode and time adapters. Level 1 items go into the data
            // source as top rows, and deeper items hang under their parent's Children. For root →
            // A → A1, A is added to the data source and A1 to A.Children.
            level++;
            foreach (var item in actual.Children)
            {
                var actualItem = new ModuleGranularGridItem(item.SharedAccessObject, cpu, isCPUSupportShared,
                    SubmoduleGranularGUI.CreateSharedAccessPropertyAdapter, CreateAdapterModularUpdateModeComboBox(), CreateAdapterModularUpdateTimeComboBox(), level, ConfigObject);

                if (actualGridItem != null)
                {
                    actualItem.Parent = actualGridItem;
                    actualGridItem.Children.Add(actualItem);
                    // Marks the parent as expandable once it gets its first child.
                    actualGridItem.HasChild = true;
                }

                if (level == 1)
                {
                    this.m_SubmoduleGranularViewData.DataSource.Add(actualItem);
                }

                // The recursion depth follows the depth of the access tree.
                BuildTree(item, actualItem, level, cpu, isCPUSupportShared);
            }
        }

        private ModuleGranularUpdateTimePropertyAdapter CreateAdapterModularUpdateModeComboBox()
        {
            // The mode combo box offers two entries, and their positions 0 and 1 are the values
            // the set handler writes.
            var propertyAdapter = new ModuleGranularUpdateTimePropertyAdapter(this, ConfigObject.CoreObject, SubmoduleGranularUtility.RTUpdateTimeRefreshProperty.RefreshUpdateMode)
            {
                PropertyType = typeof(string),
                PropertyName = "ModularUpdateModeComboBox",
                GetHandler = GetHandlerModularUpdateModeComboBox,
                SetHandler = SetHandlerModularUpdateModeComboBox,
                DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle)
            };

            var updateModes = new List<NamedValue>()
            {
                new NamedValue("automatic", "automatic"),
                new NamedValue("can be set", "can be set")
            };

            propertyAdapter.NamedValues = updateModes;
            return propertyAdapter;
        }

        private ModuleGranularUpdateTimePropertyAdapter CreateAdapterModularUpdateTimeComboBox()
        {
            var propertyAdapter = new ModuleGranularUpdateTimePropertyAdapter(this, ConfigObject.CoreObject, SubmoduleGranularUtility.RTUpdateTimeRefreshProperty.RefreshUpdateTime)
            {
                PropertyType = typeof(string),
                PropertyName = "ModularUpdateTimeComboBox",
                GetHandler = infoAdapter => this.GetHandlerModularUpdateTimeComboBox(infoAdapter, DefaultConnectorBL),
                SetHandler = this.SetHandlerModularUpdateTimeComboBox,
                DescriptionProvider = CreateDescriptionProviderCallback(ConfigObject, s_IOCycle),
                PropertyValidationValidateValue = (o, context, info, errorInfo) => this.SecondLevelValidationModularUpdateTime(o, errorInfo, DefaultConnectorBL)
            };

            var updateTimes = SubmoduleGranularGUI.GetUpdateTimesModuleGranular(m_Interface);
            propertyAdapter.NamedValues = updateTimes;
            return propertyAdapter;
        }

        private object GetHandlerModularUpdateModeComboBox(PropertyAdapterBase infoAdapter)
        {
            var attrAccessCode = new AttributeAccessCode();
            // Returns the stored mode integer of the grid row's submodule, or null when the
            // attribute read fails.
            var selectedValue = SubmoduleGranularGUI.GetGridItemSubmodule(infoAdapter, ConfigObject.HwcnBasicsFacade).AttributeAccess.GetAnyAttribute<int>("PnIoSubmoduleUpdateMode", attrAccessCode, 0);
            if(!attrAccessCode.IsOkay)
            {
                return null;
            }
            return selectedValue;
        }

        private void SetHandlerModularUpdateModeComboBox(PropertyAdapterBase infoAdapter, object value)
        {
            // An empty selection is ignored.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            var selectedSubmodule = SubmoduleGranularGUI.GetGridItemSubmodule(infoAdapter, this.ConfigObject.HwcnBasicsFacade);
            // The position of the chosen entry in the adapter's list becomes the mode value: 0 for
            // the first entry, 1 for the second.
            var updateModeIndex = infoAdapter.NamedValues.IndexOf(new NamedValue(value.ToString(), value));
            SubmoduleGranularUtility.GetSpecificSubmoduleFrameAttributeValues(this.ConfigObject, selectedSubmodule.CoreObject, true, out var updateTime, out var reductionRatio);
            // The update time is derived from the submodule's frame values and written to the
            // submodule and to its module.
            var updateTimeValue = SubmoduleGranularUtility.GetSubmoduleGranularUpdateTimeValue(updateTime);
            selectedSubmodule.AttributeAccess.SetAnyAttribute<long>("PnIoSubmoduleUpdateTime", updateTimeValue);
            SubmoduleGranularGUI.UpdateModuleAndSubmoduleAttribute<long>(selectedSubmodule.CoreObject, selectedSubmodule.HwcnBasicsFacade, "PnIoSubmoduleUpdateTime", updateTimeValue);

            // if update mode is changed from automatic to can be set, the update time depends on the dcp-scf
            if (updateModeIndex == 1)
            {
                selectedSubmodule.AttributeAccess.SetAnyAttribute<int>("PnIoSubmoduleLocalReductionRatio", reductionRatio);
                SubmoduleGranularGUI.UpdateModuleAndSubmoduleAttribute<int>(selectedSubmodule.CoreObject, selectedSubmodule.HwcnBasicsFacade, "PnIoSubmoduleLocalReductionRatio", reductionRatio);
            }

            // The mode is written after the update time and reduction ratio.
            selectedSubmodule.AttributeAccess.SetAnyAttribute<int>("PnIoSubmoduleUpdateMode", updateModeIndex);
            SubmoduleGranularGUI.UpdateModuleAndSubmoduleAttribute<int>(selectedSubmodule.CoreObject, selectedSubmodule.HwcnBasicsFacade, "PnIoSubmoduleUpdateMode", updateModeIndex);

            var container = selectedSubmodule.GetContainer();
            // A head-module container also gets its attributes adjusted for the new mode.
            if (container != null && DeviceItemType.IsHeadmodule(container))
            {
                SubmoduleGranularGUI.UpdateHeadmoduleAttributesIfNeeded(container, updateModeIndex);
            }

            // The sequence runs with force true, then the view is rebuilt to show recomputed
            // values.
            BL.ExecuteCytatoAndSlcSequence(true);
            ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
        }

        private object GetHandlerModularUpdateTimeComboBox(PropertyAdapterBase infoAdapter, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            var attrAccessCode = new AttributeAccessCode();
            var selectedSubmodule = SubmoduleGranularGUI.GetGridItemSubmodule(infoAdapter, ConfigObject.HwcnBasicsFacade);
            long updateTime;
            // In per-module-common mode the time is computed, e.g. reduction ratio 4 times frame
            // send clock 8 gives 32. Otherwise the stored update time is returned. Either way, a
            // failed attribute read returns null.
            if(blWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.PerModuleCommon)
            {
            var frameSendClock = SubmoduleGranularGUI.GetSubmoduleFrameDataScf(ConfigObject, selectedSubmodule);
                updateTime = selectedSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoSubmoduleLocalReductionRatio", attrAccessCode, 1) * frameSendClock;
            }
            else
            {
                updateTime = selectedSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSubmoduleUpdateTime", attrAccessCode, 0L);
            }

            if (!attrAccessCode.IsOkay)
            {
                return null;
            }

            return updateTime;
        }

        private void SetHandlerModularUpdateTimeComboBox(PropertyAdapterBase infoAdapter, object value)
        {
            // An empty selection is ignored.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            var selectedSubmodule = SubmoduleGranularGUI.GetGridItemSubmodule(infoAdapter, this.ConfigObject.HwcnBasicsFacade);

            var networkInterface = NavigationUtilities.GetSyncDomainOfInterface(ConfigObject);
            // Increase the SLC counters of the address containers in the sync domain of the interface
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(networkInterface.HwcnBasicsFacade.WorkingContext.DlcManager, networkInterface.CoreObject.Id.GetHashCode(), ConfigObject.CoreObject.Id.GetHashCode(), GuiltyPart.OREP_L1_9_IRT_OPTION, DirtyActionType.RT_CLASS2_DATA_CHANGED);

            var updateTime = SubmoduleGranularUtility.GetSubmoduleGranularUpdateTimeValue(value);
            selectedSubmodule.AttributeAccess.SetAnyAttribute<long>("PnIoSubmoduleUpdateTime", updateTime);
            SubmoduleGranularGUI.UpdateModuleAndSubmoduleAttribute<long>(selectedSubmodule.CoreObject, selectedSubmodule.HwcnBasicsFacade, "PnIoSubmoduleUpdateTime", updateTime);
            var frameSendClock = SubmoduleGranularGUI.GetSubmoduleFrameDataScf(ConfigObject, selectedSubmodule);
            // Integer division truncates, e.g. 40 / 16 gives a reduction ratio of 2. A frame send
            // clock of zero makes the division throw.
            var reductionRatio = (int)(updateTime / frameSendClock);
            selectedSubmodule.AttributeAccess.SetAnyAttribute<int>("PnIoSubmoduleLocalReductionRatio", reductionRatio);
            SubmoduleGranularGUI.UpdateModuleAndSubmoduleAttribute<int>(selectedSubmodule.CoreObject, selectedSubmodule.HwcnBasicsFacade, "PnIoSubmoduleLocalReductionRatio", reductionRatio);

            var container = selectedSubmodule.GetContainer();
            // Head-module containers get their attributes updated to match.
            if (container != null && DeviceItemType.IsHeadmodule(container))
            {
                SubmoduleGranularGUI.UpdateHeadmoduleAttributesIfNeeded(container);
            }

            ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
        }

        /// <summary>
        /// Same rules as SecondLevelValidationUpdateTime, except that the value is checked by the
        /// module-granular update time validation of the given wrapper.
        /// </summary>
        protected bool SecondLevelValidationModularUpdateTime(object inputValue, IErrorInfo errorInfo, IPnIOIFDecentralCycleTimesBLWrapper blWrapper)
        {
            var input = inputValue?.ToString();
            if (string.IsNullOrEmpty(input) || errorInfo == null)
            {
                return true;
            }

            var responseCode = blWrapper.SecondLevelValidationModularUpdateTime(Convert.ToSingle(input, CultureInfo.InvariantCulture));
            switch (responseCode)
            {
                case UpdateTimeError.ValidationErrorNoUpdateTime:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorNoUpdateTime");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
                case UpdateTimeError.ValidationErrorUpdateTimeNotApplicable:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotApplicable");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
                case UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock:
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotEqualSendClock");
                    errorInfo.ErrorState = ErrorState.Internal;
                    return true;
            }
            return true;
        }
        #endregion
        #endregion
        #endregion
    }
}
