/*
 * Provides the property-view controller for a PROFINET interface submodule: it builds the
 * interface-options and media-redundancy pages from an XML template and binds each control to a
 * model attribute through thin property adapters with get handlers, set handlers and validators.
 * The constructor resolves the interface's MRP domain and its AcfMediaRedDomain.
 * PrepareXmlTemplate removes controls the device does not support, and
 * CreatePropertyAdaptersForPage then creates adapters for the requested page. OnDialogInitialized
 * subscribes to role, domain, ring-port selection and node link changes, and OnDialogDestroy
 * removes those subscriptions and drops the cached state. The selected ring ports are cached in
 * m_SelectedRingPorts, which the ring-port getters, setters, validators, tooltips and diagnostics
 * enabling all read, and which FindRingPorts rebuilds from the model.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.Basics.FormattedText.Model;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Automation.Utilities;
	using Basics.Basics.Actions;
	using Basics.Utilities;
	using Common;
	using BusinessLogic.Constants.AttributeValues;
	using Basics;
	using Basics.Basics;
	using Model;
	using Siemens.Automation.UI.Controls;
using Button = Siemens.Automation.UI.Controls.Button;
using Attributes = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Attributes;
	using Siemens.Automation.UI.Controls.Grid;
	using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MRPDomainConsistencyChecker;
	using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
	using System.Linq;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
    using Siemens.Automation.Features;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DC;

    /// <summary>
    /// PvcPnBasic is the property view control for PROFINET interface
    /// </summary>
    public class PnBasicIFPvc : PropertyViewControllerBase
    {
        #region Constants
        /// <summary>
        /// The section containing settings of this controller.
        /// </summary>
        protected internal const string m_SectionIdMediaRedundancy = "sec_MediaRedundancyHeader";
        /// <summary>
        /// The section containing settings of this controller.
        /// </summary>
        protected internal const string m_SectionIdInterfaceOptions = "sec_InterfaceOptionsHeader";
        /// <summary>
        /// The section containing settings of this controller.
        /// </summary>
        protected internal const string m_SectionIdRealtimeSettings = "sec_RealtimeSettingsHeader";
        /// <summary>
        /// Anchor ids of the property-view tree nodes. FillNodeInfo maps each one to the TreeNode
        /// of its section in the template and writes the localized heading into that node.
        /// </summary>
        internal const string m_TreeNodeIdInterfaceOptions = "ParameterInterfaceOptionsMenu";
        internal const string m_TreeNodeIdRealtimeSettings = "ParameterRealtimeSettingsMenu";
        internal const string m_TreeNodeIdMediaRedundancy = "ParameterMediaRedundancyMenu";
        /// <summary>
        /// Target ids that GetClientCallbacks maps to this instance, so the callback methods named
        /// for them are invoked on this controller.
        /// </summary>
        private const string s_RingPort1ComboBoxTargetID = "RingPort1ComboBoxTargetID";
        private const string s_RingPort2ComboBoxTargetID = "RingPort2ComboBoxTargetID";
        private const string s_MrpSettingsButtonTargetId = "MrpSettingsButtonTargetId";
        private const string s_ObFilterModeCheckBoxTargetId = "ObFilterModeCheckBoxTargetId";
        /// <summary>
        /// Frame group manager id passed to GeneralUtilities.GotoSection when the MRP settings
        /// button navigates to the domain section.
        /// </summary>
        private const string m_IdFrameGroupManager = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";
        /// <summary>
        /// Device family passed as the fallback to DeviceInfo.GetDeviceFamily. It is also the key
        /// used when the family found has no entry in m_ObFilterModeChkToolTipCascades.
        /// </summary>
        private const string c_DeviceFamilyDefaultReturnVal = "S71500";
        /// <summary>
        /// Resource name of the unit text shown next to the TCP keep-alive text box.
        /// </summary>
        private const string s_HeadingSeconds = "Heading_Seconds";

        #endregion
        #region Private Fields

        /// <summary>
        /// Maps each MRP role to its display heading; both automatic manager roles share one
        /// heading. It is filled in the constructor and cleared in OnDialogDestroy.
        /// </summary>
        private readonly Dictionary<PnMrpRole, string> m_MrpRoleDict;
        /// <summary>
        /// Set to false while a ring-port setter writes PnMrpIsSelectedRingPort on several ports,
        /// so that OnSelectedRingPortChanged does not rebuild the combo lists and the cache midway
        /// through. Each setter sets it back to true before returning.
        /// </summary>
        private bool m_PortIsRefreshable = true;
        /// <summary>
        /// Cache of the selected ring ports in ring order: index 0 feeds ring port 1 and index 1
        /// feeds ring port 2. FindRingPorts rebuilds it from the model, and the ring-port setters
        /// patch it in place. When it holds a single port, both combos and both tooltips show that
        /// port.
        /// </summary>
        private readonly List<IConfigBase> m_SelectedRingPorts;
        /// <summary>
        /// Config object of the MRP domain the interface belongs to. It is resolved once in the
        /// constructor and is null when the interface has no domain.
        /// </summary>
        private IConfigBase m_MediaRedDomain;
        /// <summary>
        /// Help cascade suffix per device family for the alarm-filter tooltip. A family missing
        /// from this table takes the entry of the default family.
        /// </summary>
        private Dictionary<string, string> m_ObFilterModeChkToolTipCascades = new Dictionary<string, string>{
                { "S7300", "8111" },
                { "S7400", "8111" },
                { "S71500", "8100" }
               };
        /// <summary>
        /// ACF of the MRP domain. It is null when there is no domain or when the ACF found under
        /// that name is of another type. Without it, the domain combo is disabled and role
        /// validation reports that there is no network.
        /// </summary>
        private AcfMediaRedDomain m_AcfMediaRedDomain = null;
        /// <summary>
        /// Every control id is ControlPrefix plus a fixed suffix. The prefix is created per
        /// instance in the constructor, so the template and the lookups through this[...] must use
        /// the same prefixed ids.
        /// </summary>
        private string IdObFilterModeCheckBox { get { return ControlPrefix + "ObFilterModeCheckBox"; } }
        private string IdTcpKeepAliveTextBox { get { return ControlPrefix + "TcpKeepAliveTextBox"; } }
        private string IdTcpKeepAliveCheckBox { get { return ControlPrefix + "TcpKeepAliveCheckBox"; } }
        /// <summary>
        /// Id of the device exchange checkbox.
        /// </summary>
        protected string IdDeviceExchangeCheckBox { get { return ControlPrefix + "DeviceExchangeCheckBox"; } }
        /// <summary>
        /// Id of the PnAllowOverwriteNoI active checkbox.
        /// </summary>
        protected string IdPnAllowOverwriteNoIActiveCheckBox { get { return ControlPrefix + "PnAllowOverwriteNoIActiveCheckBox"; } }
        /// <summary>
        /// Command id of the load limitation checkbox.
        /// </summary>
        protected string IdActivateLoadLimitationCheckBox { get { return ControlPrefix + "ActivateLoadLimitationCheckBox"; } }
        private string IdNavigateToIOSystemPictureContainer { get { return ControlPrefix + "NavigateToIOSystemPictureContainer"; } }
        private string IdTcpKeepAliveLabel { get { return ControlPrefix + "TcpKeepAliveLabel"; } }
        private string IdEnforceLegacyLLDPCheckBox { get { return ControlPrefix + "EnforceLegacyLLDPCheckBox"; } }
        /// <summary>
        /// Id of the PnIoKeepARAtError checkbox.
        /// </summary>
        private string IdPnIoKeepARAtErrorCheckBox { get { return ControlPrefix + "PnIoKeepARAtErrorCheckBox"; } }
        /// <summary>
        /// Ids of the media-redundancy controls. Those whose adapters go through
        /// TryAddPropertyAdapter are recorded in AddedMRPControls, which SetEnableOfMRPControls
        /// walks.
        /// </summary>
        private string IdMRPDomainComboBox { get { return ControlPrefix + "MRPDomainComboBox"; } }
        private string IdRedundancyRoleComboBox { get { return ControlPrefix + "RedundancyRoleComboBox"; } }
        private string IdRingPort1ComboBox { get { return ControlPrefix + "RingPort1ComboBox"; } }
        private string IdRingPort2ComboBox { get { return ControlPrefix + "RingPort2ComboBox"; } }
        private string IdActivateDiagnosticsCheckBox { get { return ControlPrefix + "ActivateDiagnosticsCheckBox"; } }
        private string IdMrpSettingsButton { get { return ControlPrefix + "MrpSettingsButton"; } }
        private string IdSendClockAlignmentModeComboBox { get { return ControlPrefix + "SendClockAlignmentModeComboBox"; } }
        private string IdSendClockAlignmentModeLabel { get { return ControlPrefix + "SendClockAlignmentModeLabel"; } }
        private string IdUseRsiProtocolCheckbox { get { return ControlPrefix + "UseRsiProtocolCheckBox"; } }

        #endregion

        #region Protected and Public Properties
        /// <summary>
        /// Get the ServiceContainer of the viewcontext
        /// </summary>
        protected IServiceProvider ViewContext { get { return m_ViewContext; } }

        /// <summary>The working context of the view the page is shown in.</summary>
        protected Siemens.Automation.Basics.IWorkingContext ViewWorkingContext => m_ViewContext?.GetService(typeof(Siemens.Automation.Basics.IWorkingContext)) as Siemens.Automation.Basics.IWorkingContext;

        /// <summary>
        /// Gets if the device of the interface is supporting MRP or not
        /// </summary>
        protected bool MrpSupported
        {
            get
            {
                // Returns false when the attribute is missing or unreadable, and in that case
                // CreatePropertyAdaptersForPage builds no media-redundancy adapters.
                var result = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpSupported, new AttributeAccessCode(), false);

                return result;
            }
        }

        /// <summary>
        /// Gets the media redundancy domain to which the interface is connected.
        /// </summary>
        protected IAcfMediaRedDomain AcfMrpDomain { get { return m_AcfMediaRedDomain; } }

        /// <summary>
        /// Gets the configbase object of the media redundancy domain to which the interface is connected to.
        /// </summary>
        protected IConfigBase MrpDomain { get { return m_MediaRedDomain; } }

        /// <summary>
        /// Gets the set of all MRP controls which have been successfully added to the Property View 
        /// </summary>
        protected HashSet<string> AddedMRPControls
        {
            get
            {
                // Created lazily on first access, so SetEnableOfMRPControls works even before any
                // MRP adapter has been added.
                if (m_MRPControls == null)
                {
                    m_MRPControls = new HashSet<string>();
                }
                return m_MRPControls;
            }
        }

        /// <summary>
        /// Gets the name of the media redundancy domain.
        /// This name is enable only when the MediaRedundancyDomain is connected.
        /// </summary>
        public string MRPDomainName
        {
            get
            {
                // Returns an empty string when the interface has no domain. Otherwise it returns
                // the domain's Name attribute, or an empty string if that attribute cannot be
                // read. Role validation places this name in the size-limit message.
                if (MrpDomain != null)
                {
                    return MrpDomain.AttributeAccess.GetAnyAttribute<string>(Attributes.Name, new AttributeAccessCode(), string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Static so that it can run in the base constructor call. The prefix it returns becomes
        /// ControlPrefix for every control id of this instance.
        /// </summary>
        private static string ConstructControlPrefix()
        {
            return ControlPrefixCreator.GetUniqueString();
        }

        /// <summary>
        /// Constructor of PvcPnBasic
        /// </summary>
        public PnBasicIFPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors, IServiceProvider viewContext)
            : base(interfaceSubmodule, ConstructControlPrefix(), dialogId, treeAnchors)
        {
            // Kept for ViewContext and ViewWorkingContext, which the settings button callback and
            // navigation use. It is set to null again in OnDialogDestroy.
            m_ViewContext = viewContext;
            // Sized for the two ring ports that the combos show.
            m_SelectedRingPorts = new List<IConfigBase>(2);
            m_MrpRoleDict = new Dictionary<PnMrpRole, string>();
            // Both ManagerAutoPlc and ManagerAutoOutsideProject map to the same heading.
            m_MrpRoleDict.Add(PnMrpRole.Client, PNFunctions.Heading_Client);
            m_MrpRoleDict.Add(PnMrpRole.Manager, PNFunctions.Heading_Manager);
            m_MrpRoleDict.Add(PnMrpRole.ManagerAutoPlc, PNFunctions.Heading_ManagerAuto);
            m_MrpRoleDict.Add(PnMrpRole.ManagerAutoOutsideProject, PNFunctions.Heading_ManagerAuto);
            m_MrpRoleDict.Add(PnMrpRole.NotInRing, PNFunctions.Heading_NotInRing);
            // The domain is looked up only once, here. OnMrpDomainChanged only refreshes the combo
            // and does not reassign this field.
            m_MediaRedDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
            if (m_MediaRedDomain != null)
            {
                // The ACF is fetched by name from the domain's ACF manager. The as-cast yields
                // null when the result has another type.
                m_AcfMediaRedDomain = ((m_MediaRedDomain.ConfigObject).AcfManager.GetAcfByName("AcfMediaRedDomain")) as AcfMediaRedDomain;
            }

            // Keyed by control name. The tooltip callbacks fill it, and OnControlDisposed empties
            // it as controls are disposed.
            m_ToolTipsInfo = new Dictionary<string, ToolTipInfo>(2);
        }

        #endregion

        /// <summary>
        /// Gets the dictionary of client callbacks behind the target ids.
        /// </summary>
        /// <returns>The dictionary.</returns>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // Add new to the client callback list
            return new Dictionary<string, object>()
            {
                { s_RingPort1ComboBoxTargetID, this },
                { s_RingPort2ComboBoxTargetID, this },
                { s_MrpSettingsButtonTargetId, this },
                { s_ObFilterModeCheckBoxTargetId, this }
            };
        }

        /// <summary>
        /// target method for the diagnostics of ring port combo boxes
        /// </summary>
        /// <remarks>
        /// Changing the callback should also be reflected in the BasicPn.pr.xml
        /// </remarks>
        /// <param name="control">The RingPort ComboBox.</param>
        public void RingPortComboBoxCallBack(Control control)
        {
            // Receives the ring-port combo control itself; a null control is rejected with an
            // exception.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // Add tool-tip
            ToolTipInfo toolTipInfo = new ToolTipInfo();
            // AutoConnect ties the ToolTipInfo to the control so that its ToolTipInfoRequest event
            // fires. OnToolTipRequest then chooses the text by control name, which is the same
            // handler for both combos.
            toolTipInfo.AutoConnect(control);
            toolTipInfo.ToolTipInfoRequest += OnToolTipRequest;
            // If a second callback arrives for the same control name, the entry already stored is
            // kept.
            if (!m_ToolTipsInfo.ContainsKey(control.Name))
            {
                m_ToolTipsInfo.Add(control.Name, toolTipInfo);
            }

            // OnControlDisposed later removes the dictionary entry and detaches this handler.
            control.Disposed += OnControlDisposed;
        }

        /// <summary>
        /// Target method for the alarm filter check box
        /// </summary>
        /// <param name="control">Alarm filter check box</param>
        public void ObFilterModeCheckBoxCallBack(Control control)
        {
            // Same wiring as the ring-port callback, but it uses a handler whose text depends on
            // the device family instead of on the ring-port state.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            ToolTipInfo toolTipInfo = new ToolTipInfo();
            toolTipInfo.AutoConnect(control);
            // The handler resolves the help cascade from the device family each time the tooltip
            // is requested.
            toolTipInfo.ToolTipInfoRequest += OnObFilterChkBoxToolTipRequest;
            if (!m_ToolTipsInfo.ContainsKey(control.Name))
            {
                m_ToolTipsInfo.Add(control.Name, toolTipInfo);
            }

            // Cleaned up by OnControlDisposed like the ring-port tooltips.
            control.Disposed += OnControlDisposed;
        }

        /// <summary>
        /// Retrieves the ToolTip for the alarm filter check box
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event args in which the call is made</param>
        private void OnObFilterChkBoxToolTipRequest(object sender, ToolTipInfoEventArgs e)
        {
            // Senders that are not controls leave the event args unchanged.
            if (!(sender is Control))
            {
                return;
            }
            DeviceInfo deviceInfo = new DeviceInfo(ConfigObject);
            // Falls back to the default family constant when the family cannot be determined.
            string deviceFamily = deviceInfo.GetDeviceFamily(c_DeviceFamilyDefaultReturnVal);
            ToolTipInfo toolTipInfo = new ToolTipInfo(string.Empty, string.Empty);
            // Standard text from resources; only the cascaded help part varies by family.
            toolTipInfo.ToolTipStandardText = (MultiLanguageString)Utility.GetResourceString("Tooltip_ObFilterMode");
            ITipInfoProvider tipInfoProvider = TipInfoProviderFactory.Create();
            string cascadeString, retrievedValue;
            // Looks up the family in the table. Example: a family with its own entry uses that
            // entry's suffix, while an unknown family takes the suffix stored under the default
            // family key.
            cascadeString = m_ObFilterModeChkToolTipCascades.TryGetValue(deviceFamily, out retrievedValue) ?
                    retrievedValue : m_ObFilterModeChkToolTipCascades[c_DeviceFamilyDefaultReturnVal];
            TipInfo tipInfo;
            // The boolean result of TryResolve is ignored, so whatever it leaves in tipInfo
            // becomes the cascade.
            tipInfoProvider.TryResolve("oh-hlp:CTHWC/" + cascadeString, null, out tipInfo);
            toolTipInfo.CascadedTipInfo = tipInfo;
            // The provider is disposed right after the lookup, and the resolved TipInfo is kept in
            // toolTipInfo.
            tipInfoProvider.Dispose();
            // Both parts are copied into the event args that the tooltip control displays.
            e.ToolTipText = toolTipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = toolTipInfo.CascadedTipInfo;
        }

        /// <summary>
        /// Target method for the mrp settings button
        /// </summary>
        /// <param name="control">The mrp settings button</param>
        public void MrpSettingsButtonCallback(Control control)
        {
            // Unlike the tooltip callbacks, a null control is ignored here instead of raising an
            // exception.
            if (control == null)
            {
                return;
            }
            // The command processor is loaded through the working context's DLC manager. The
            // as-cast gives null if the loaded object has another type.
            var cmdProcessor = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            // The button is disabled, and no click handler is attached, when there is no domain to
            // navigate to or while a command is running.
            if (MrpDomain == null || (cmdProcessor != null && cmdProcessor.IsCommandBeingExecuted))
            {
                // The control may have been removed or never created, so the property-view entry
                // is checked before it is disabled.
                if (this[IdMrpSettingsButton] != null)
                {
                    this[IdMrpSettingsButton].Enable = false;
                }
                return;
            }

            // Kept only when the control really is a Button. Other controls get no click handler.
            m_MrpSettingsButton = control as Button;
            if (m_MrpSettingsButton != null)
            {
                // Clicking navigates to the domain's section through OnMrpSettingsButtonPressed.
                m_MrpSettingsButton.Click += OnMrpSettingsButtonPressed;
            }
        }

        /// <summary>
        /// Constructs a xml node with name text in the tag containing the xml dialog.
        /// </summary>
        /// <param name="sectionName">A unique name to identify the section.</param>
        /// <returns>A section xml node that should used to add the controls to.</returns>
        protected override XmlNode ConstructXmlDialogContainingNode(string sectionName)
        {
            // Narrows the base container to the Page element whose name attribute equals
            // sectionName. SelectSingleNode returns null when the template has no such page.
            return base.ConstructXmlDialogContainingNode(sectionName).SelectSingleNode(string.Format("//Page[@name='{0}']", sectionName));
        }

        /// <summary>
        /// The content for any scrollable section like the property view tree node.
        /// </summary>
        /// <param name="anchorId">The id of the property view tree node.</param>
        /// <param name="parentNodeId">The id of the parent node of this anchor node.</param>
        /// <param name="parentNodeText">The text of the parent node of this anchor node.</param>
        /// <param name="parentNodeAccName">The accName of the parent node of this anchor node.</param>
        /// <returns>A structured type with information about the node.</returns>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // Stays null for anchors this class does not know, and those are passed to the base
            // implementation.
            XmlNode xmlNode = null;
            if (anchorId == m_TreeNodeIdInterfaceOptions)
            {
                // The TreeNode is searched by nodeID under the tree hierarchy of the dialog
                // container. The text attribute written here is what the tree shows as the
                // heading.
                xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='" + m_SectionIdInterfaceOptions + "']");
                xmlNode.Attributes["text"].Value = PNFunctions.Heading_InterfaceOptions;
            }
            else if (anchorId == m_TreeNodeIdRealtimeSettings)
            {
                // Same lookup for the real-time settings section.
                xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='" + m_SectionIdRealtimeSettings + "']");
                xmlNode.Attributes["text"].Value = PNFunctions.Heading_RealtimeSettings;
            }
            else if (anchorId == m_TreeNodeIdMediaRedundancy)
            {
                // Same lookup for the media-redundancy section.
                xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID = '" + m_SectionIdMediaRedundancy + "']");
                xmlNode.Attributes["text"].Value = PNFunctions.Heading_MediaRedundancy;
            }

            // A node found here is wrapped directly. Otherwise the base class supplies the node
            // info.
            if (xmlNode != null)
            {
                return new RequestedNodeInfo(xmlNode);
            }
            else
            {
                return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            }
        }

        /// <summary>
        /// All property adapters belonging to a page represented by pageId are placed inside the IConfigPropertyContainer given by propertyContainer.
        /// </summary>
        /// <param name="propertyContainer">The page container to put the property adapters into.</param>
        /// <param name="nodeId">The id of the xml tree hierarchy node.</param>
        /// <param name="pageId">The page id of the xml container.</param>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // The two checks are independent: interface options are built for any interface, while
            // redundancy settings are built only for devices that report MRP support.
            if (pageId == m_SectionIdInterfaceOptions)
            {
                CreatePropertyAdaptersInterfaceOptions(propertyContainer);
            }
            if (MrpSupported && pageId == m_SectionIdMediaRedundancy)
            {
                CreatePropertyAdaptersRedundancySettings(propertyContainer);
            }
        }

        /// <summary>
        /// Prepares the xml template before it is used. Controls unable to meet the criteria demanded by this view context are removed.
        /// </summary>
        /// <param name="targetNode">The xml node controls should be removed from, if not applicable for this view context.</param>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // The template node is required because controls are removed from it in place.
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }

            // Base preparation runs first; the removals below then drop controls this interface
            // cannot use.
            base.PrepareXmlTemplate(targetNode);

            // Send-clock alignment controls stay only when the synchronization mode attribute can
            // be read on this interface.
            if (!IsIrtSendClockAlignmentSupported())
            {
                RemoveControl(targetNode, IdSendClockAlignmentModeComboBox);
                RemoveControl(targetNode, IdSendClockAlignmentModeLabel);
            }
            // The keep-AR checkbox stays only when its attribute is readable.
            if (!IsPnIoKeepARAtErrorSupported())
            {
                RemoveControl(targetNode, IdPnIoKeepARAtErrorCheckBox);
            }
            // The text box and its label stay only for the keep-alive variant without a check box
            // and with a usable range. The check-box variant requires both attributes, so at most
            // one of the two variants remains.
            if (!this.IsTcpKeepAliveSupported())
            {
                this.RemoveControl(targetNode, this.IdTcpKeepAliveTextBox);
                this.RemoveControl(targetNode, this.IdTcpKeepAliveLabel);
            }

            // The check box stays only when both keep-alive attributes exist on the interface.
            if (!this.IsTcpKeepAliveCheckBoxSupported())
            {
                this.RemoveControl(targetNode, this.IdTcpKeepAliveCheckBox);                
            }

            // The business-logic wrapper is disposed at the end of this block.
            using (var wrapper = new PnIOIFCentralBLWrapper(ConfigObject))
            {
                // Without device exchange support, both the checkbox and the navigation picture
                // container are removed.
                if (!wrapper.IsDeviceExchangeWithoutMmcSupported())
                {
                    RemoveControl(targetNode, IdDeviceExchangeCheckBox);
                    RemoveControl(targetNode, IdNavigateToIOSystemPictureContainer);
                }
                // The checkbox node is searched before it is removed, because its parent page is
                // needed to drop that page's leading AddSpace element as well.
                if (!wrapper.IsPnAllowOverwriteNoISupported())
                {
                    // Searches all descendants of the template node for the control with this id.
                    var xpath = "descendant::Control[@controlId = '" + IdPnAllowOverwriteNoIActiveCheckBox + "']";
                    var controlNode = targetNode.SelectSingleNode(xpath);
                    if (controlNode != null)
                    {
                        var sparePageNode = controlNode.ParentNode;
                        // one page contains always a leading spacer, that has to be removed
                        if (sparePageNode.FirstChild.Name == "AddSpace")
                        {
                            sparePageNode.RemoveChild(sparePageNode.FirstChild);
                        }
                    }
                    // Removed after the spacer, once the parent page has been handled.
                    RemoveControl(targetNode, IdPnAllowOverwriteNoIActiveCheckBox);
                }
            }

            // The RSI service is resolved through the DLC resolver. The checkbox stays only for
            // controller interface submodules that support the protocol and while the RSI feature
            // flag is enabled.
            var rsiCommon = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
            if (!AttributeUtilities.IsControllerInterfaceSubmodule(ConfigObject) || !rsiCommon.IsUseRsiProtocolSupported(ConfigObject) ||
                !FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                RemoveControl(targetNode, IdUseRsiProtocolCheckbox);
            }

            // Both attributes default to false, so the checkbox needs explicit support and
            // explicit visibility to stay.
            bool isLoadLimitationVisibleByUser = IsLoadLimitationVisible() ? true : false;
            if ((!IsLoadLimitationSupported()) || (!isLoadLimitationVisibleByUser))
            {
                RemoveControl(targetNode, IdActivateLoadLimitationCheckBox);
            }

            bool isPnOBFilterAttributeSupported = false;
            // Removed when alarm filtering is unsupported or when the exclude attribute is set.
            // The out value is not used by this check.
            if (!PnAttributeUtility.IsAlarmFilterSupported(ConfigObject, out isPnOBFilterAttributeSupported) || IsPnOBFilterCheckBoxExcluded())
            {
                RemoveControl(targetNode, IdObFilterModeCheckBox);
            }
        }       

        /// <summary>
        /// Checks whether the IRT send clock alignment is supported
        /// </summary>
        /// <returns>true if present else false</returns>
        protected bool IsIrtSendClockAlignmentSupported()
        {
            // Probes for the attribute: the value read is discarded, and only the access code's
            // IsOkay state is returned.
            var ac = new AttributeAccessCode();
            ConfigObject.AttributeAccess.GetAnyAttribute<int>(Attributes.PnIrtSendClockSynchronizationMode, ac, 0);
            return ac.IsOkay;
        }       
        /// <summary>
        /// Callback called when new subnet is created or deleted
        /// </summary>
        /// <param name="sender">The subnet for which the event was fired</param>
        /// <param name="e">The event args</param>
        private void SubnetCreatedOrDeleted(object sender, ConfigObjectEventArgs e)
        {
            // Any link created or deleted at the watched node rebuilds the whole property view, so
            // lists that depend on the subnet, such as the domain names, are refreshed.
            PvcWrapper.UpdatePropertyView();
        }

        /// <summary>
        /// Registers for attribute and link changes once the dialog is initialized.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            // The base initialization runs before the subscriptions.
            base.OnDialogInitialized();

            if (ConfigObject != null)
            {                
                // The role and domain handlers act only on changes that happen during undo,
                // because user edits through the combos update the page in their set handlers.
                ConfigObject.Events.RegisterAttributeChanged(Attributes.PnMrpRole, OnMrpRoleChanged);
                ConfigObject.Events.RegisterAttributeChanged(Attributes.PnMrpDomain, OnMrpDomainChanged);
                // The selection flag is watched on each port module, because the ring-port choice
                // is stored on the ports and not on the interface.
                foreach (IConfigObject portModule in NavigationUtilities.GetPortModules(ConfigObject))
                {
                    portModule.Events.RegisterAttributeChanged("PnMrpIsSelectedRingPort", OnSelectedRingPortChanged);
                }

                //Checks for multiple subnet creation or deletion                
                m_node = NavigationUtilities.GetNode(ConfigObject, 3);
                // m_node is the node returned for level 3 above the interface. Its link events
                // signal that a subnet was created or deleted.
                if (m_node != null)
                {
                    m_node.Events.LinkCreated += SubnetCreatedOrDeleted;
                    m_node.Events.LinkDeleted += SubnetCreatedOrDeleted;
                }
            }
        }

        /// <summary>
        /// Unregisters the events and releases the references when the dialog is destroyed.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            // Removes the same handlers OnDialogInitialized added. The port modules are enumerated
            // again, so every handler is removed only if the port set has not changed since then.
            base.OnDialogDestroy();
            if (ConfigObject != null)
            {                
                ConfigObject.Events.UnregisterAttributeChanged(Attributes.PnMrpRole, OnMrpRoleChanged);
                ConfigObject.Events.UnregisterAttributeChanged(Attributes.PnMrpDomain, OnMrpDomainChanged);
                foreach (IConfigObject portModule in NavigationUtilities.GetPortModules(ConfigObject))
                {
                    portModule.Events.UnregisterAttributeChanged("PnMrpIsSelectedRingPort", OnSelectedRingPortChanged);
                }

            }
            // Checked separately from ConfigObject, because m_node was set only when the node was
            // found.
            if (m_node != null)
            {                
                m_node.Events.LinkCreated -= SubnetCreatedOrDeleted;
                m_node.Events.LinkDeleted -= SubnetCreatedOrDeleted;
             }

            // After this, MrpDomain, AcfMrpDomain and ViewContext read as null and the ring-port
            // cache is empty.
            m_node = null;
            m_MrpRoleDict.Clear();
            m_SelectedRingPorts.Clear();
            m_AcfMediaRedDomain = null;
            m_MediaRedDomain = null;
            m_ViewContext = null;
        }

        /// <summary>
        /// Command to refresh a property view control.
        /// </summary>
        /// <param name="controlId">The control id of the property view control.</param>
        protected void RefreshControl(string controlId)
        {
            // Skips ids whose control was removed from the template or never created.
            if (this[controlId] != null)
            {
                // Refreshes everything the control shows from its adapter's get handler.
                this[controlId].Refresh(PropertyChangedReason.All, false);
            }
        }

        /// <summary>
        /// Enable or disable all media redundancy controls in the Property View
        /// </summary>
        /// <param name="enable">bool value to disable or enable controls</param>

        protected void SetEnableOfMRPControls(bool enable)
        {
            // Only controls recorded by TryAddPropertyAdapter are affected; other controls keep
            // their state.
            foreach (string controlId in AddedMRPControls)
            {
                if (this[controlId] != null)
                {
                    this[controlId].Enable = enable;
                }
            }
        }

        /// <summary>
        /// Try to add a property adapter to PropertyViewController and if successful, compiles the list of all 
        /// media redundancy controls in the Propery View
        /// </summary>
        /// <param name="propertyContainer">IConfigPropertyContainer</param>
        /// <param name="prop">The Property Adapter to be added</param>
        /// <param name="controlID">The ID of the control</param>
        /// <returns>True, property is added succesfully else returns False</returns> 
        protected bool TryAddPropertyAdapter(IConfigPropertyContainer propertyContainer, IPropertyAdapter prop, string controlID)
        {
            // Returns false and records nothing when the container or the adapter is null.
            if (propertyContainer == null || prop == null)
            {
                return false;
            }
            // The control id is recorded only when the container reports that the adapter was
            // added.
            bool propAdded = propertyContainer.TryAddPropertyAdapter(prop.PropertyName, prop);
            if (propAdded)
            {
                AddedMRPControls.Add(controlID);
            }
            return propAdded;
        }

        #region PN interface options

        /// <summary>
        /// Probes for the attribute: the value is discarded, and only whether it could be read is
        /// returned.
        /// </summary>
        private bool IsPnIoKeepARAtErrorSupported()
        {
            var ac = new AttributeAccessCode();
            ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnIoKeepARAtError, ac, false);
            return ac.IsOkay;
        }

        /// <summary>
        /// Returns true only when PnTcpKeepAlive exists without the check-box attribute, both range
        /// lists can be read, and at least one index has a minimum below its maximum.
        /// </summary>
        private bool IsTcpKeepAliveSupported()
        {
            // If the check-box attribute exists, the check-box variant applies and the text box is
            // never shown.
            if ((ConfigObject.AttributeAccess.GetAttributeProperties(Attributes.PnTcpKeepAlive) == null) || 
                (ConfigObject.AttributeAccess.GetAttributeProperties(Attributes.PnTcpKeepAliveCheckBox) != null))
            {
                return false;
            }
            else
            {
                AttributeAccessCode errorCode = new AttributeAccessCode();
                // Reads the range lists as composite attributes. A failed read means there is no
                // usable range, so the control is hidden.
                var minValues = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnTcpKeepAlive/MinValues", errorCode, (ICompositeAttribute)null);
                if (!errorCode.IsOkay)
                {
                    return false;
                }

                // Resets the code so that the check below reflects only the maximum read.
                errorCode.Reset();
                var maxValues = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnTcpKeepAlive/MaxValues", errorCode, (ICompositeAttribute)null);
                if (!errorCode.IsOkay)
                {
                    return false;
                }

                // min and max keep their previous values when an entry is null, so a missing entry
                // reuses the last bound read.
                int min = 0;
                int max = 0;
                bool showTcpKeepAlive = true;
                // Stops at the first index whose minimum is below its maximum. Example: ranges
                // (5,5) then (1,600) give false at index 0 and true at index 1, which ends the
                // loop; (5,5) alone gives false. An empty list leaves the initial true.
                for (int i = 0, n = minValues.Count; i < n; i++)
                {
                    if (minValues[i] != null) { minValues[i].GetValueAsInt32(out min); }
                    if (maxValues[i] != null) { maxValues[i].GetValueAsInt32(out max); }

                    if (min >= max)
                    {
                        showTcpKeepAlive = false;
                    }
                    else
                    {
                        showTcpKeepAlive = true;
                        break;
                    }
                }
                return showTcpKeepAlive;
            }
        }

        private bool IsTcpKeepAliveCheckBoxSupported()
        {
            // Both attributes must exist. This is the counterpart of the check in
            // IsTcpKeepAliveSupported, which rejects the case where the check-box attribute
            // exists.
            if ((ConfigObject.AttributeAccess.GetAttributeProperties(Attributes.PnTcpKeepAliveCheckBox) != null) &&
                (ConfigObject.AttributeAccess.GetAttributeProperties(Attributes.PnTcpKeepAlive) != null))
            {
                return true;
            }
            return false;
        }

        private bool IsLoadLimitationSupported()
        {
            // Defaults to false when the attribute is missing.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnNRTFeedInLoadLimitationSupported, new AttributeAccessCode(), false);
        }

        private bool IsLoadLimitationVisible()
        {
            // Defaults to false, so the checkbox is hidden in PrepareXmlTemplate unless visibility
            // is set explicitly.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnNRTFeedInLoadLimitationVisible, new AttributeAccessCode(), false);
        }

        private bool IsPnOBFilterCheckBoxExcluded()
        {
            // True excludes the alarm-filter checkbox even when alarm filtering is supported.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnOBFilterCheckBoxExcluded, new AttributeAccessCode(), false);
        }
        #endregion

        #region PropertyAdapter

        /// <summary>
        /// Adapters are created only for ids the container does not yet hold, so a second call for
        /// the page adds no duplicates.
        /// </summary>
        internal void CreatePropertyAdaptersInterfaceOptions(IConfigPropertyContainer propertyContainer)
        {
            // Only IPropertyContainer exposes Properties for the duplicate check; for other
            // containers nothing is added.
            IPropertyContainer proppertyContainer = propertyContainer as IPropertyContainer;
            if (proppertyContainer == null)
            {
                return;
            }

            PropertyAdapterBase propertyAdapter;
            // The keep-AR adapter is added whether or not PrepareXmlTemplate kept its control. The
            // control itself is only touched after checking that it exists.
            if (proppertyContainer.Properties == null || !proppertyContainer.Properties.Contains(IdPnIoKeepARAtErrorCheckBox))
            {
                // The helper supplies the get and set handlers and decides whether the checkbox is
                // enabled.
                var pnBasicIFUtility = new HighNetload.HighNetloadUIHelper();

                // PN IF keep AR at IO error checkbox
                propertyAdapter = CreateThinPropertyAdapter(IdPnIoKeepARAtErrorCheckBox, typeof(bool),
                    pnBasicIFUtility.GetHandlerPnIoKeepARAtErrorCheckBox, pnBasicIFUtility.SetHandlerPnIoKeepARAtErrorCheckBox); ;
                propertyAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                // Refreshes the adapter when PnIoKeepARAtError changes in the model from
                // elsewhere.
                RegisterForAttributeChange(Attributes.PnIoKeepARAtError, propertyAdapter);
                if (this[IdPnIoKeepARAtErrorCheckBox] != null)
                {
                    // The interface counts as an IO controller when an IO system can be reached
                    // from it. That result decides whether the checkbox is enabled.
                    var isPnIoController = (NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ConfigObject.CoreObject) != null);
                    this[IdPnIoKeepARAtErrorCheckBox].Enable = pnBasicIFUtility.IsPnIoKeepARAtErrorCheckBoxEnabled(isPnIoController);
                }
            }

            // This block also builds the keep-alive and LLDP adapters, so all of them are skipped
            // once the alarm-filter id is already in the container.
            if (proppertyContainer.Properties == null || !proppertyContainer.Properties.Contains(IdObFilterModeCheckBox))
            {
                // The adapter is created first but is only added below when alarm filtering is
                // supported.
                propertyAdapter = CreateThinPropertyAdapter(IdObFilterModeCheckBox, typeof(bool), this.GetHandlerObFilterModeCheckBox, this.SetHandlerObFilterModeCheckBox);
                bool isPnOBFilterExcluded = false;
                // The out value from the support check is not used here.
                if (PnAttributeUtility.IsAlarmFilterSupported(ConfigObject, out isPnOBFilterExcluded))
                {
                    propertyAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                    propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                    // Refreshes the checkbox when PnIsObFilterActivated changes in the model.
                    RegisterForAttributeChange(Attributes.PnIsObFilterActivated, propertyAdapter);
                }

                if (this.IsTcpKeepAliveSupported())
                {
                    // The Xdd adapter provides the read-only state and the validator that the text
                    // box adapter reuses.
                    m_XddTcpKeepAliveTextBoxPropertyAdapter = MDDUtility.GetXddPropertyAdapter(this.ConfigObject, Attributes.PnTcpKeepAlive);
                    ThinPropertyAdapter tcpKeepAliveTextBox = new ThinPropertyAdapter(ConfigObject, this.ConfigObject.CoreObject);
                    tcpKeepAliveTextBox.PropertyName = IdTcpKeepAliveTextBox;
                    tcpKeepAliveTextBox.PropertyType = typeof(int);
                    tcpKeepAliveTextBox.GetHandler = GetHandlerTcpKeepAliveTextBox;
                    tcpKeepAliveTextBox.SetHandler = SetHandlerTcpKeepAliveTextBox;
                    // Copies the read-only state from the Xdd adapter so that both agree.
                    tcpKeepAliveTextBox.ReadOnly = m_XddTcpKeepAliveTextBoxPropertyAdapter.ReadOnly;
                    // Validation is delegated to the Xdd adapter's validator through
                    // SecondLevelValidationTcpKeepAliveTextBox.
                    tcpKeepAliveTextBox.PropertyValidationValidateValue = SecondLevelValidationTcpKeepAliveTextBox;
                    tcpKeepAliveTextBox.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                    // Shows a seconds unit next to the value.
                    tcpKeepAliveTextBox.UnitTextValueProvider = () => { return new MultiLanguageString(s_HeadingSeconds, typeof(PNFunctions)); };
                    propertyContainer.TryAddPropertyAdapter(tcpKeepAliveTextBox.PropertyName, tcpKeepAliveTextBox);
                }

                if (this.IsTcpKeepAliveCheckBoxSupported())
                {
                    // Check-box variant of the keep-alive setting, built only when both attributes
                    // exist.
                    var tcpKeepAliveCheckBox = CreateThinPropertyAdapter(IdTcpKeepAliveCheckBox, typeof(bool), GetHandlerTcpKeepAliveCheckBox, SetHandlerTcpKeepAliveCheckBox);
                    tcpKeepAliveCheckBox.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                    propertyContainer.TryAddPropertyAdapter(tcpKeepAliveCheckBox.PropertyName, tcpKeepAliveCheckBox);
                    // Refreshes the checkbox when its attribute changes in the model.
                    RegisterForAttributeChange(Attributes.PnTcpKeepAliveCheckBox, tcpKeepAliveCheckBox);
                }

                // enforce legacy LLDP checkbox
                propertyAdapter = CreateThinPropertyAdapter(IdEnforceLegacyLLDPCheckBox, typeof(bool), GetEnforceLegacyLLDPCheckBox, SetEnforceLegacyLLDPCheckBox);
                propertyAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                // The LLDP checkbox is always added, but it becomes read-only when
                // PnLLDPNoDSupported is false or cannot be read.
                var ac = new AttributeAccessCode();
                bool isLLDPNoDisSupported = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnLLDPNoDSupported, ac, false);
                if (!isLLDPNoDisSupported)
                {
                    propertyAdapter.ReadOnly = true;
                }
            }

            // PN load limiation checkbox visibility in PV is decided by CDS
            if (!proppertyContainer.Properties.Contains(IdActivateLoadLimitationCheckBox) && IsLoadLimitationSupported())
            {
                // Added whenever load limitation is supported, regardless of the visibility
                // attribute that PrepareXmlTemplate checks. Its validator rejects a null value.
                propertyAdapter = CreateThinPropertyAdapter(IdActivateLoadLimitationCheckBox, typeof(bool),
                    GetHandlerPnActivateLoadLimitationCheckBox, SetHandlerPnActivateLoadLimitationCheckBox,
                    null, SecondLevelValidationPnActivateLoadLimitationCheckBox, null, null);
                propertyAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                // Runs after the adapter is added so that the control can be found; it may force
                // the value to true and make the checkbox read-only.
                SetReadOnlyStatusLoadLimitation();
            }
        }

        internal void CreatePropertyAdaptersRedundancySettings(IConfigPropertyContainer propertyContainer)
        {
            // As for interface options, only an IPropertyContainer can be checked for existing
            // ids.
            IPropertyContainer proppertyContainer = propertyContainer as IPropertyContainer;
            if (proppertyContainer == null)
            {
                return;
            }

            // The whole MRP page is built in one block guarded by the domain combo id. The order
            // matters, because the enablement helpers read combos and the ring-port cache filled
            // earlier in the block.
            if (proppertyContainer.Properties == null || !proppertyContainer.Properties.Contains(IdMRPDomainComboBox))
            {
                // MRP Domain ComboBox
                var propertyAdapter = CreateThinPropertyAdapter(IdMRPDomainComboBox, typeof(string),
                    GetHandlerMRPDomainComboBox, SetHandlerMRPDomainComboBox, null,
                    SecondLevelValidationMrpDomain);
                // Goes through the local TryAddPropertyAdapter so that the id is recorded in
                // AddedMRPControls.
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdMRPDomainComboBox); ;
                // Lists the MRP domains on the interface's subnet; the result is null when the
                // node or the subnet is missing.
                this[IdMRPDomainComboBox].NamedValues = GetMrpDomainNames();
                this[IdMRPDomainComboBox].Refresh(PropertyChangedReason.GotChildNodes, true);
                // Without a domain ACF there is nothing to choose from, so the combo is disabled.
                this[IdMRPDomainComboBox].Enable = AcfMrpDomain != null;

                // Redundancy Role ComboBox
                propertyAdapter = CreateThinPropertyAdapter(IdRedundancyRoleComboBox, typeof(UInt32),
                    GetHandlerRedundancyRoleComboBox, SetHandlerRedundancyRoleComboBox, null,
                    SecondLevelValidationRedundancyRole);
                propertyAdapter.DescriptionProvider = MediaRedundancyDescriptionProvider;
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdRedundancyRoleComboBox);
                // The roles offered come from the business-logic wrapper for this device, which
                // receives the lazy not-in-ring helper.
                var roles = new PnBasicIFMrpBLWrapper(ConfigObject.CoreObject, m_NotInRingHelper).GetSupportedMrpRoles();
                this[IdRedundancyRoleComboBox].NamedValues = roles;
                this[IdRedundancyRoleComboBox].Refresh(PropertyChangedReason.GotChildNodes, true);

                // Fill in RingPort ComboBox
                propertyAdapter = CreateThinPropertyAdapter(IdRingPort1ComboBox, typeof(string),
                    GetHandlerRingPort1ComboBox, SetHandlerRingPort1ComboBox, null, SecondLevelValidationRingPort1);
                propertyAdapter.DescriptionProvider = MediaRedundancyDescriptionProvider;
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdRingPort1ComboBox);

                propertyAdapter = CreateThinPropertyAdapter(IdRingPort2ComboBox, typeof(string),
                    GetHandlerRingPort2ComboBox, SetHandlerRingPort2ComboBox,
                    null, SecondLevelValidationRingPort2);
                propertyAdapter.DescriptionProvider = MediaRedundancyDescriptionProvider;
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdRingPort2ComboBox);

                // set the list of ring ports
                UpdateRingPorts();

                // Enablement is set after UpdateRingPorts, because the ring-port combos count
                // their entries and the role combo needs its value.
                SetEnabledStatusRedundancyRole();
                SetEnabledStatusRingPortComboBoxes();

                // Fill ActivateDiagnostics Checkbox
                propertyAdapter = CreateThinPropertyAdapter(IdActivateDiagnosticsCheckBox, typeof(bool),
                    GetHandlerDiagnosticsCheckBox, SetHandlerDiagnosticsCheckBox);
                propertyAdapter.DescriptionProvider = MediaRedundancyDescriptionProvider;
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdActivateDiagnosticsCheckBox);
                // Refreshes the checkbox when PnMrpDiagnosis changes in the model.
                RegisterForAttributeChange(Attributes.PnMrpDiagnosis, propertyAdapter);
                // Depends on the role combo and the ring-port cache, which are both set above.
                SetEnabledStatusActivateDiagnosticsCheckBox();

                // The settings button adapter has no handlers; its click behavior is attached in
                // MrpSettingsButtonCallback.
                propertyAdapter = CreateThinPropertyAdapter(IdMrpSettingsButton, typeof(bool));
                TryAddPropertyAdapter(propertyContainer, propertyAdapter, IdMrpSettingsButton);

                // For IsStandaloneDecPDEV interfaces, every MRP control recorded so far is
                // disabled.
                if (IDeviceUtility.IsStandaloneDecPDEV(ConfigObject))
                {
                    SetEnableOfMRPControls(false);
                }
            }
        }
        private void UpdateRingPorts()
        {
            // Also refills m_SelectedRingPorts as a side effect.
            List<NamedValue>[] ringPortList = FindRingPorts();

            if (this[IdRingPort1ComboBox] != null || this[IdRingPort2ComboBox] != null)
            {
                // Index 0 of the result feeds combo 1 and index 1 feeds combo 2; both may
                // reference the same list.
                this[IdRingPort1ComboBox].NamedValues = ringPortList[0];
                this[IdRingPort2ComboBox].NamedValues = ringPortList[1];

                // Refreshing with GotChildNodes makes the combos reload their entries.
                this[IdRingPort1ComboBox].Refresh(PropertyChangedReason.GotChildNodes, true);
                this[IdRingPort2ComboBox].Refresh(PropertyChangedReason.GotChildNodes, true);
            }
        }

        private List<NamedValue> GetMrpDomainNames()
        {
            string domainName = string.Empty;
            List<NamedValue> retVal = new List<NamedValue>();
            // Node returned for level 3 above the interface; its subnet holds the domains.
            IConfigBase interfaceNode = NavigationUtilities.GetNode(ConfigObject, 3);
            if (interfaceNode == null)
            {
                // Returns null rather than an empty list when the node or the subnet is missing.
                return null;
            }

            IConfigBase subnet = NavigationUtilities.GetSubnet(interfaceNode.ConfigObject);
            if (subnet == null)
            {
                return null;
            }

            foreach (IConfigObject domain in subnet.LinkAccess.GetObjectCollection((int)SubnetData.Domains))
            {
                // Domains whose type cannot be read count as Undefined and are skipped.
                byte domainType = domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)PnDomainType.Undefined);
                domainName = AttributeUtilities.GetName(domain);
                if (domainType == (byte)PnDomainType.MRP)
                {
                    // The name serves as both display text and value, and
                    // SetHandlerMRPDomainComboBox matches the chosen value against domain names.
                    retVal.Add(new NamedValue(domainName, domainName));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the entry lists for combos 1 and 2 and refills the selection cache through the
        /// model method GetSelectedRingPorts. Candidates are ports that support ring configuration
        /// or are default ring ports; each entry shows the port name without the device name and
        /// carries the port's object id as its value.
        /// </summary>
        private List<NamedValue>[] FindRingPorts()
        {
            List<NamedValue> ringPortA_list = new List<NamedValue>();
            // Both combos share one list unless the selected pair is mixed, as handled below.
            List<NamedValue> ringPortB_list = ringPortA_list;

            // The cache is cleared first, so a null result from the model method leaves it empty.
            m_SelectedRingPorts.Clear();
            IMethodData methodData = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSelectedRingPorts";

            // The model method returns its result in the SelectedRingPorts argument of the method
            // data.
            ConfigObject.BaseActions.CallMethod(methodData);
            IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection)methodData.Arguments["SelectedRingPorts"];
            AttributeAccessCode errorCode = new AttributeAccessCode();

            if (selectedRingPorts != null)
            {
                foreach (IConfigBase ringPort in selectedRingPorts)
                {
                    m_SelectedRingPorts.Add(ringPort);
                }
            }

            foreach (IConfigBase portModule in NavigationUtilities.GetPortModules(ConfigObject))
            {
                // GetNew gives each read a fresh access code, so one failed read does not affect
                // the next.
                bool supportsRingConfig = portModule.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpSupportsRingConfig, errorCode.GetNew(), false);
                bool isDefaultRingPort = portModule.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpIsDefaultRingPort, errorCode.GetNew(), false);

                if (supportsRingConfig || isDefaultRingPort)
                {
                    ringPortA_list.Add(new NamedValue(PortUtility.GetPortNameWithoutDeviceName(portModule.ConfigObject), portModule.CoreObject.Id.ToString()));
                }
            }

            // For a mixed pair, the port that does not support ring configuration is removed from
            // the other combo. Example: port 1 configurable and port 2 fixed leaves combo 2 with
            // all entries while combo 1 loses port 2; the reverse case removes port 1 from combo
            // 2.
            if (m_SelectedRingPorts.Count == 2)
            {
                bool ringPortA_supportsRingConfig = m_SelectedRingPorts[0].AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpSupportsRingConfig, errorCode.GetNew(), false);
                bool ringPortB_supportsRingConfig = m_SelectedRingPorts[1].AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpSupportsRingConfig, errorCode.GetNew(), false);

                if (ringPortA_supportsRingConfig && !ringPortB_supportsRingConfig)
                {
                    ObjectId ringPortB_instanceId = m_SelectedRingPorts[1].ConfigObject.CoreObject.Id;
                    // Combo 2 keeps a full copy before port 2 is removed from combo 1's list.
                    ringPortB_list = new List<NamedValue>(ringPortA_list);
                    for (int i = 0; i < ringPortA_list.Count; ++i)
                    {
                        if (ringPortA_list[i].Value.ToString() == ringPortB_instanceId.ToString())
                        {
                            ringPortA_list.RemoveAt(i);
                            // Only the first entry with that id is removed.
                            break;
                        }
                    }
                }
                else if (!ringPortA_supportsRingConfig && ringPortB_supportsRingConfig)
                {
                    ObjectId ringPortA_instanceId = m_SelectedRingPorts[0].ConfigObject.CoreObject.Id;
                    // Combo 2 gets its own copy, and port 1 is removed from it.
                    ringPortB_list = new List<NamedValue>(ringPortA_list);
                    for (int i = 0; i < ringPortB_list.Count; ++i)
                    {
                        // Indexes into ringPortA_list match those of ringPortB_list, because the
                        // latter was just copied from it.
                        if (ringPortA_list[i].Value.ToString() == ringPortA_instanceId.ToString())
                        {
                            ringPortB_list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            return new List<NamedValue>[] { ringPortA_list, ringPortB_list };
        }

        private void OnMrpRoleChanged(object sender, ConfigObjectEventArgs args)
        {
            // Acts only on changes made during undo. User edits through the combo already update
            // enablement in SetHandlerRedundancyRoleComboBox.
            if (args.CreatedDuringUndo)
            {
                // The combo re-reads the role first, because the enablement helpers parse the role
                // from the combo's value.
                RefreshControl(IdRedundancyRoleComboBox);
                SetEnabledStatusRingPortComboBoxes();
                SetEnabledStatusActivateDiagnosticsCheckBox();
            }
        }

        private void OnMrpDomainChanged(object sender, ConfigObjectEventArgs args)
        {
            if (args.CreatedDuringUndo)
            {
                // Only the combo is refreshed; the cached domain fields stay as the constructor
                // set them.
                RefreshControl(IdMRPDomainComboBox);
            }
        }

        private void OnSelectedRingPortChanged(object sender, ConfigObjectEventArgs args)
        {
            // Skipped while a ring-port setter is writing selections, because the setter keeps the
            // cache consistent itself.
            if (m_PortIsRefreshable)
            {
                UpdateRingPorts();
            }

            // During undo, both combos and the diagnostics checkbox are brought in line with the
            // restored selection.
            if (args.CreatedDuringUndo)
            {
                RefreshControl(IdRingPort1ComboBox);
                RefreshControl(IdRingPort2ComboBox);
                SetEnabledStatusActivateDiagnosticsCheckBox();
            }
        }

        private void OnMrpSettingsButtonPressed(object sender, EventArgs e)
        {
            // Navigation needs the view context, which is null after destroy.
            if (ViewContext != null)
            {
                // Number of the domain, looked up by the domain and its name; it becomes part of
                // the section id.
                int domNum = DomainManagementUtility.GetNumberOfDomain(MrpDomain, AttributeUtilities.GetName(MrpDomain));
                int domSubnetId = (int)DomainData.Subnet;
                // Follows the domain's subnet relation to the object that holds the section.
                ICoreObject domain = MrpDomain.CoreObject.GetLinkedObject((RelationId)domSubnetId);
                // Example: domain number 2 gives the section id secMrp_2_MainHeader.
                string nodeName = "secMrp_" + domNum + "_MainHeader";
                GeneralUtilities.GotoSection(domain, nodeName, string.Empty, ViewContext, "LogicalNet", m_IdFrameGroupManager);        
            }
        }

        private object GetHandlerObFilterModeCheckBox(PropertyAdapterBase info)
        {
            // A missing attribute reads as true.
            bool retVal = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnIsObFilterActivated, new AttributeAccessCode(), true);
            // Below compatibility major version 12 the checkbox shows the stored value; from 12 on
            // it shows the inverse. Example: a missing attribute shows checked below 12 and
            // unchecked from 12 on.
            if (ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12)
            {
                return retVal;
            }
            return !retVal;
        }

        private void SetHandlerObFilterModeCheckBox(PropertyAdapterBase info, object value)
        {
            // Stores the inverse of the checkbox state; projects below compatibility version 12
            // store the state itself, as the getter reads it.
            bool isBelowV12 = ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12;
            // Example: in a version 12 project, checking the box stores false, which the getter
            // inverts back to checked.
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>(Attributes.PnIsObFilterActivated, isBelowV12 ? (bool)value : !((bool)value));
        }
       
        private object GetHandlerTcpKeepAliveTextBox(PropertyAdapterBase info)
        {
            // Returns 30 when the attribute cannot be read.
            uint tcpKeepAliveTimeout = ConfigObject.AttributeAccess.GetAnyAttribute<uint>(Attributes.PnTcpKeepAlive, new AttributeAccessCode(), 30u);
            return tcpKeepAliveTimeout;
        }

        private void SetHandlerTcpKeepAliveTextBox(PropertyAdapterBase info, object value)
        {
            // Convert.ToUInt32 throws on negative or non-numeric values. ReValidate re-runs the
            // validation after the write.
            ConfigObject.AttributeAccess.SetAnyAttribute<uint>(Attributes.PnTcpKeepAlive, Convert.ToUInt32(value));
            info.ReValidate();
        }

        private object GetHandlerTcpKeepAliveCheckBox(PropertyAdapterBase info)
        {
            AttributeAccessCode errorCode = new AttributeAccessCode();
            // Defaults to true when the attribute cannot be read.
            bool tcpKeepAliveTimeoutCheckBoxBool = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnTcpKeepAliveCheckBox, errorCode, true);
            return tcpKeepAliveTimeoutCheckBoxBool;
        }

        private void SetHandlerTcpKeepAliveCheckBox(PropertyAdapterBase info, object value)
        {
            // The cast throws if the value is not a boolean.
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>(Attributes.PnTcpKeepAliveCheckBox, (bool)value);
        }
        private object GetEnforceLegacyLLDPCheckBox(PropertyAdapterBase info)
        {
            AttributeAccessCode errorCode = new AttributeAccessCode();
            // Defaults to false when the attribute cannot be read.
            bool enforceLegacyLLDPCheckBoxBool = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnLLDPLegacyEnforce, errorCode, false);
            return enforceLegacyLLDPCheckBoxBool;
        }

        private void SetEnforceLegacyLLDPCheckBox(PropertyAdapterBase info, object value)
        {
            // Convert.ToBoolean also accepts the strings "True" and "False".
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>(Attributes.PnLLDPLegacyEnforce, Convert.ToBoolean(value));
        }
        #endregion

        #region Media Redundancy

        private object GetHandlerMRPDomainComboBox(PropertyAdapterBase info)
        {
            // Shows the domain name from the ACF, or an empty string when there is no ACF or no
            // name.
            if (m_AcfMediaRedDomain != null)
            {
                var assignedDomain = m_AcfMediaRedDomain.DomainName;
                if (assignedDomain != null)
                {
                    return assignedDomain;
                }
            }
            return string.Empty;
        }

        private void SetHandlerMRPDomainComboBox(PropertyAdapterBase info, object value)
        {
            // The value is a domain name, because GetMrpDomainNames uses names as values.
            string domainName = Convert.ToString(value);
            // Same node and subnet lookup as GetMrpDomainNames, so the names offered and the names
            // matched come from the same domains.
            IConfigBase interfaceNode = NavigationUtilities.GetNode(ConfigObject, 3);
            if (interfaceNode == null)
            {
                return;
            }
            IConfigBase subnet = NavigationUtilities.GetSubnet(interfaceNode.ConfigObject);
            if (subnet == null)
            {
                return;
            }

            // The loop does not stop at the first match, so every MRP domain with the chosen name
            // is tried.
            foreach (IConfigObject domain in subnet.LinkAccess.GetObjectCollection((int)(SubnetData.Domains)))
            {
                PnDomainType domainType = (PnDomainType)domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)PnDomainType.Undefined);
                if (AttributeUtilities.GetName(domain) == domainName && domainType == PnDomainType.MRP)
                {
                    // Logging runs only when the ACF exists and AddInterfaceSubmodule reports
                    // success.
                    AcfMediaRedDomain domainAcf = domain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;

                    // insert robust check for R1MRP
                    if (null != domainAcf && domainAcf.AddInterfaceSubmodule(ConfigObject))
                    {
                        var projectName = string.Empty;
                        var name = string.Empty;
                        var type = string.Empty;
                        // Collects the project, device name and type for the log entry.
                        Mrp.Logging.MrpEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out projectName, out name, out type);
                        Mrp.Logging.MrpEventSource.Logger.MrpDomainChanged(projectName, name, type, ConfigObject.CoreObject.Id.ToString(),
                            domain.ConfigObject.CoreObject.Id.ToString());
                    }
                }
            }
            // The view is refreshed even when no domain matched.
            PvcWrapper.UpdatePropertyView();
        }

        private object GetHandlerRedundancyRoleComboBox(PropertyAdapterBase info)
        {
            AttributeAccessCode errorCode = new AttributeAccessCode();
            // A missing role reads as NotInRing.
            UInt32 mrpRole = (UInt32)ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>(Attributes.PnMrpRole, errorCode, (UInt32)(PnMrpRole.NotInRing));

            // Returns the raw UInt32 value, which matches the combo's named role values.
            var propertyValue = Convert.ToUInt32(mrpRole);
            return propertyValue;
        }

        private void SetHandlerRedundancyRoleComboBox(PropertyAdapterBase info, object value)
        {
            // Parsed case-insensitively, and used only for the log text. Enum.Parse accepts a name
            // or a numeric string and throws on an unknown name before anything is written.
            var newRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), value.ToString(), true);

            // The value itself is stored as UInt32.
            ConfigObject.AttributeAccess.SetAnyAttribute<UInt32>(Attributes.PnMrpRole, Convert.ToUInt32(value));

            var projectName = string.Empty;
            var name = string.Empty;
            var type = string.Empty;
            Mrp.Logging.MrpEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out projectName, out name, out type);
            Mrp.Logging.MrpEventSource.Logger.MrpRoleChanged(projectName, name, type, ConfigObject.CoreObject.Id.ToString(), newRole.ToString());
            // Enablement is recomputed after the write, because the ring-port combos and
            // diagnostics depend on the role.
            SetEnabledStatusRingPortComboBoxes();
            SetEnabledStatusActivateDiagnosticsCheckBox();
        }

        private bool SecondLevelValidationMrpDomain(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Only an empty value returns false. The later checks set an error state on errorInfo
            // but still return true, and the first failing check decides the message.
            if (string.IsNullOrEmpty(inputValue.ToString()))
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpDomainName;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            // Checks the partner interface's MRP domain on a redundant device.
            if (!SecondLevelValidationDifferentMRPDomain())
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInstancesNotInTheSameDomain;
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            // Checks whether the same MRP domain name appears on R1 devices on different subnets.
            if (AreSameMRPDomainNameOnR1OnDifferentSubnets())
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_SysRed_Same_MRP_DomainName_On_Different_Subnet;
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            // Runs the central ring checker for R1 devices; a failure reports the one-big-ring
            // error.
            if (!SecondLevelValidationR1Ring())
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_One_Big_Ring_Prohibited_Plc;
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }
            return true;
        }

        private bool AreSameMRPDomainNameOnR1OnDifferentSubnets()
        {
            var device = ConfigObject.CoreObject;
            IR1MrpAttributeUtility utility = new R1MrpAttributeUtility();
            IR1MrpNavigation navi = new R1MrpNavigation(utility);
            // The checker receives its own navigation instance, built from the same utility.
            var checker = new SameMRPNameCheckerLogic(utility, new R1MrpNavigation(utility));
            // The DTO bundles the device with the utility and navigation used by the check.
            var dto = new MrpDto(device, utility, navi);
            return checker.AreSameMRPDomainNameOnDifferentSubnets(dto);
        }

        private bool SecondLevelValidationDifferentMRPDomain()
        {
            MRPDomainConsistencyChecks checker = new MRPDomainConsistencyChecks();
            // Returns true when the partner interface's MRP domain passes the check.
            return checker.CheckPartnerInterfaceMRPDomainOnRedundantDevice(ConfigObject.CoreObject);
        }

        private bool SecondLevelValidationR1Ring()
        {
            IR1MrpAttributeUtility utility = new R1MrpAttributeUtility();
            var device = ConfigObject.CoreObject;
            IR1MrpNavigation navi = new R1MrpNavigation(utility);
            var checker = new R1CentralRingChecker(utility, navi);
            var dto = new MrpDto(device, utility, navi);
            // True when the ring configuration of this device is consistent.
            return checker.IsConsistent(dto);
        }

        private bool SecondLevelValidationRedundancyRole(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Parsed case-sensitively here, unlike in the set handler; an unknown name throws.
            PnMrpRole selectedRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), inputValue.ToString());

            // Leaving the ring needs no checks.
            if (selectedRole == PnMrpRole.NotInRing)
            {
                return true;
            }

            // A role other than NotInRing needs a domain. The error is reported through errorInfo,
            // while the return value stays true.
            if (AcfMrpDomain == null)
            {
                errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_NoNetwork");
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            // Worked example: 53 active instances exceed 50, so the message gets the domain name,
            // 50 and 3.
            int participantNum = DomainManagementUtility.GetActiveMrpInstanceNum(AcfMrpDomain.Participants);

            if (participantNum > 50)
            {
                errorInfo.ErrorDescription = string.Format(
                    Utility.GetResourceString("Msg_Mrp_MaxSizeExceeded"),
                    MRPDomainName, 50.ToString(), (participantNum - 50).ToString());
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            // check if there is a logical net in which we have at least two participants, which could be managers (in the same domain)
            // also check if at least one of them expects another manager outside of the project
            int managerCount = 0;
            int managerAutoCount = 0;

            List<PnMrpRole> roles = new List<PnMrpRole>();
            // When a manager outside the project is expected, clients without a manager inside the
            // project are allowed.
            bool managerOutsideProject = MrpDomain.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpManagerOutsideProject, new AttributeAccessCode(), false);
            // The interface contributes the role being validated instead of its stored role. Other
            // participants contribute one role for each MRP instance they have in this domain.
            foreach (IConfigObject participant in AcfMrpDomain.Participants)
            {
                if (participant == ConfigObject)
                {
                    roles.Add(selectedRole);
                }
                else
                {
                    foreach (int instanceNumber in MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(MrpDomain.CoreObject, participant.ConfigObject))
                    {
                        roles.Add(MultipleMrpUtilities.GetMultipleRole(participant.ConfigObject, instanceNumber));
                    }
                }
            }

            // The counts include the selected role.
            managerCount = roles.Count(role => role.Equals(PnMrpRole.Manager));
            managerAutoCount = roles.Count(role => role.Equals(PnMrpRole.ManagerAutoOutsideProject) || role.Equals(PnMrpRole.ManagerAutoPlc));
            int clientCount = roles.Count(role => role.Equals(PnMrpRole.Client));
            string resourceId = null;

            // Example: selecting Manager while another participant is Manager gives managerCount 2
            // and the more-than-one-manager message.
            if (managerCount > 1 && selectedRole == PnMrpRole.Manager)
            {
                resourceId = "Msg_Mrp_MoreThanOneManager";
            }

            // Later rules overwrite resourceId, so when several rules match, the last one is
            // reported.
            if (managerCount == 1 && managerAutoCount > 0 && selectedRole != PnMrpRole.Client)
            {
                resourceId = "Msg_Mrp_ManagerAndManagerAuto";
            }

            // Example: roles {Client, Client} with no manager outside the project give the
            // no-manager message.
            if (clientCount > 0 && managerCount == 0 && managerAutoCount == 0 && !managerOutsideProject)
            {
                resourceId = "Msg_Mrp_NoManager";
            }

            // A null resourceId means no rule matched, and errorInfo is left unchanged.
            if (resourceId != null)
            {
                errorInfo.ErrorDescription = Utility.GetResourceString(resourceId);
                errorInfo.ErrorState = ErrorState.Error;
            }

            return true;
        }

        private object GetHandlerRingPort1ComboBox(PropertyAdapterBase info)
        {
            // Returns the name of the first cached port, or null when no port is selected.
            if (m_SelectedRingPorts.Count > 0)
            {
                return PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
            }
            return null;
        }

        /// <summary>
        /// Writes only when the stored value, or defaultValue if the attribute is unreadable,
        /// differs from newValue, and reports whether it wrote. Example: an unreadable attribute
        /// with default true and new value false gets false written, and the result is true.
        /// </summary>
        private bool ChangeAttributeValue(IConfigBase obj, string attributeName, bool defaultValue, bool newValue)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            bool attributeChanged = false;

            if (obj.AttributeAccess.GetAnyAttribute<bool>(attributeName, ac.GetNew(), defaultValue) != newValue)
            {
                obj.AttributeAccess.SetAnyAttribute<bool>(attributeName, newValue);
                attributeChanged = true;
            }

            return attributeChanged;
        }

        /// <summary>
        /// The value is the chosen port's object id. The cache must hold at least one port, because
        /// index 0 is read first.
        /// </summary>
        private void SetHandlerRingPort1ComboBox(PropertyAdapterBase info, object value)
        {
            // The ring port is different from range property value, change it!
            string strId = value.ToString();
            string strFirstRingPortId1 = m_SelectedRingPorts[0].ConfigObject.CoreObject.Id.ToString();
            // Choosing the port that is already ring port 1 changes nothing.
            if (strId == strFirstRingPortId1)
            {
                return;
            }

            // Prevents list rebuilds by OnSelectedRingPortChanged while the selection flags are
            // written below.
            m_PortIsRefreshable = false;
            IConfigObject newRingPort = null;
            IConfigObjectCollection portModules = NavigationUtilities.GetPortModules(ConfigObject);

            // With one cached port, ring port 2 is that same port, so the old port is not
            // deselected.
            string strSecRingPortId = m_SelectedRingPorts.Count == 2 ? m_SelectedRingPorts[1].ConfigObject.CoreObject.Id.ToString() : strFirstRingPortId1;

            bool isRingPortChanged = false;
            bool secRingPortIdChecked = false;
            bool theOneRingPortIdChecked = false;

            foreach (IConfigObject ringPort in portModules)
            {
                // Stops once both the old ring port 1 and the new port have been seen.
                if (secRingPortIdChecked && theOneRingPortIdChecked)
                {
                    // break the loop as we found what is needed by now
                    break;
                }

                string strRingPortId = ringPort.ConfigObject.CoreObject.Id.ToString();

                // The old ring port 1 is deselected unless it is also ring port 2.
                if (strRingPortId == strFirstRingPortId1)
                {
                    secRingPortIdChecked = true;
                    if (strRingPortId != strSecRingPortId)
                    {
                        ChangeAttributeValue(ringPort, Attributes.PnMrpIsSelectedRingPort, true, false);
                    }
                }

                if (strRingPortId == strId)
                {
                    theOneRingPortIdChecked = true;
                    newRingPort = ringPort;
                    // The change flag is set only when the new port was not selected before.
                    if (ChangeAttributeValue(ringPort, Attributes.PnMrpIsSelectedRingPort, false, true))
                    {
                        isRingPortChanged = true;
                    }
                }
            }

            // With two cached ports the new port replaces index 0. With one, the new port is
            // inserted before it, so the old port becomes ring port 2.
            if (m_SelectedRingPorts.Count == 2)
            {
                m_SelectedRingPorts[0] = newRingPort;
            }
            else if (m_SelectedRingPorts.Count == 1)
            {
                if (m_SelectedRingPorts[0] != newRingPort)
                {
                    m_SelectedRingPorts.Insert(0, newRingPort);
                }
            }

            // After a real change, the port shown in combo 2 is marked selected again, so that two
            // ports stay selected.
            if (isRingPortChanged)
            {
                string ringPort2Id = string.Empty;
                // Finds the id of combo 2's displayed port by matching its name among the combo's
                // entries.
                foreach (NamedValue n in this[IdRingPort2ComboBox].NamedValues)
                {
                    if (n.Name.ToString() == (string)this[IdRingPort2ComboBox].PropertyValue)
                    {
                        ringPort2Id = n.Value.ToString();
                        break;
                    }
                }

                // Looks up the port module with that id among the ports read above.
                foreach (IConfigBase portModule in portModules)
                {
                    if (ringPort2Id.Equals(portModule.CoreObject.Id.ToString(),StringComparison.InvariantCulture))
                    {
                        IConfigBase ringPort2 = portModule;
                        // The cache is updated only when the write changed something and the port
                        // is not already ring port 1.
                        if (ChangeAttributeValue(ringPort2, Attributes.PnMrpIsSelectedRingPort, false, true) && m_SelectedRingPorts[0] != ringPort2)
                        {
                            if (m_SelectedRingPorts.Count == 2)
                            {
                                m_SelectedRingPorts[1] = ringPort2;
                            }
                            else
                            {
                                m_SelectedRingPorts.Add(ringPort2);
                            }
                        }
                        break;
                    }
                }
            }

            // List rebuilds are allowed again, then diagnostics enablement follows the new
            // selection.
            m_PortIsRefreshable = true;
            SetEnabledStatusActivateDiagnosticsCheckBox();
        }

        private bool SecondLevelValidationRingPort1(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // With nothing cached, there is no other port to compare against.
            if (m_SelectedRingPorts == null || m_SelectedRingPorts.Count == 0)
            {
                return true;
            }
            ObjectId ringPort1Id;
            string ringPort1Name = null;
            bool isParsingToObjectIdSuccessful = false;
            // The input may be an object id or a port name. The flag is set when it does not parse
            // as an id, in which case names are compared and the lists are rebuilt first.
            if (!ObjectId.TryParse(inputValue.ToString(), out ringPort1Id))
            {
                ringPort1Name = inputValue.ToString();
                isParsingToObjectIdSuccessful = true;
                UpdateRingPorts();
            }

            ObjectId ringPort2Id;
            string ringPort2Name;

            // With one cached port, that port acts as ring port 2. Example: cache [P1] and input
            // P1 reports the same-port error; any other port passes.
            if (m_SelectedRingPorts.Count < 2)
            {
                ringPort2Id = m_SelectedRingPorts[0].ConfigObject.CoreObject.Id;
                ringPort2Name = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
            }
            else
            {
                ringPort2Id = m_SelectedRingPorts[1].ConfigObject.CoreObject.Id;
                ringPort2Name = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[1].ConfigObject);
            }
            // Compares ids for id input and names for name input.
            if ((!isParsingToObjectIdSuccessful && ringPort1Id == ringPort2Id) ||
                (isParsingToObjectIdSuccessful && ringPort1Name == ringPort2Name))
            {
                errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_SamePortSelected");
                errorInfo.ErrorState = ErrorState.Error;
            }
            // Combo 2 is refreshed with the same error info, so both combos show the conflict. The
            // method always returns true.
            this[IdRingPort2ComboBox].Refresh(PropertyChangedReason.DataChanged, true, errorInfo);
            return true;
        }

        private object GetHandlerRingPort2ComboBox(PropertyAdapterBase info)
        {
            // Falls back to index 0 when only one port is cached, so both combos show the same
            // port.
            if (m_SelectedRingPorts.Count > 1)
            {
                return PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[1].ConfigObject);
            }
            else if (m_SelectedRingPorts.Count > 0)
            {
                return PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
            }
            return null;
        }

        private void SetHandlerRingPort2ComboBox(PropertyAdapterBase info, object value)
        {
            string strId = value.ToString();
            string strFirstRingPortId = m_SelectedRingPorts[0].ConfigObject.CoreObject.Id.ToString();
            // With one cached port, ring port 2 is the first port.
            string strSecRingPortId1 = m_SelectedRingPorts.Count == 2 ? m_SelectedRingPorts[1].ConfigObject.CoreObject.Id.ToString() : strFirstRingPortId;

            // Choosing the port that is already ring port 2 changes nothing.
            if (strId == strSecRingPortId1)
            {
                return;
            }

            // Same guard as in the ring port 1 setter.
            m_PortIsRefreshable = false;
            IConfigObject newRingPort = null;
            IConfigObjectCollection portModules = NavigationUtilities.GetPortModules(ConfigObject);

            bool isRingPortChanged = false;
            bool currentSecRingPortIdChecked = false;
            bool newSecRingPortIdChecked = false;

            foreach (IConfigObject ringPort in portModules)
            {
                // Stops once both the old ring port 2 and the new port have been seen.
                if (currentSecRingPortIdChecked && newSecRingPortIdChecked)
                {
                    // break the loop as we found what is needed by now
                    break;
                }

                String strRingPortId = ringPort.ConfigObject.CoreObject.Id.ToString();

                if (strRingPortId == strSecRingPortId1)
                {
                    currentSecRingPortIdChecked = true;
                    // The old ring port 2 is deselected only when it is a distinct second port.
                    if (m_SelectedRingPorts.Count == 2 && strRingPortId != strFirstRingPortId)
                    {
                        ChangeAttributeValue(ringPort, Attributes.PnMrpIsSelectedRingPort, true, false);
                    }
                }

                if (strRingPortId == strId)
                {
                    newSecRingPortIdChecked = true;
                    newRingPort = ringPort;
                    // The change flag is set only when the new port was not selected before.
                    if (ChangeAttributeValue(ringPort, Attributes.PnMrpIsSelectedRingPort, false, true))
                    {
                        isRingPortChanged = true;
                    }
                }
            }

            // With two cached ports the new port replaces index 1. With one, it is appended as
            // ring port 2 unless it equals the first.
            if (m_SelectedRingPorts.Count == 2)
            {
                m_SelectedRingPorts[1] = newRingPort;
            }
            else if (m_SelectedRingPorts.Count == 1)
            {
                if (m_SelectedRingPorts[0] != newRingPort)
                {
                    m_SelectedRingPorts.Add(newRingPort);
                }
            }

            // After a real change, the port shown in combo 1 is marked selected again.
            if (isRingPortChanged)
            {
                string ringPort1Id = string.Empty;
                // Finds the id of combo 1's displayed port by matching its name among the combo's
                // entries.
                foreach (NamedValue n in this[IdRingPort1ComboBox].NamedValues)
                {
                    if (n.Name.ToString() == (string)this[IdRingPort1ComboBox].PropertyValue)
                    {
                        ringPort1Id = n.Value.ToString();
                        break;
                    }
                }
                foreach (IConfigBase portModule in portModules)
                {
                    if (ringPort1Id.Equals(portModule.CoreObject.Id.ToString(),StringComparison.InvariantCulture))
                    {
                        IConfigBase ringPort1 = portModule;
                        // The cache's first position is updated only when the write actually
                        // changed the model.
                        if (ChangeAttributeValue(ringPort1, Attributes.PnMrpIsSelectedRingPort, false, true))
                        {
                            if (m_SelectedRingPorts.Count == 1)
                            {
                                m_SelectedRingPorts.Insert(0, ringPort1);
                            }
                            else if (m_SelectedRingPorts.Count == 2)
                            {
                                m_SelectedRingPorts[0] = ringPort1;
                            }
                        }
                        break;
                    }
                }
            }
            // List rebuilds are allowed again, then diagnostics enablement follows the new
            // selection.
            m_PortIsRefreshable = true;
            SetEnabledStatusActivateDiagnosticsCheckBox();
        }

        private bool SecondLevelValidationRingPort2(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {

            // Mirror of the ring port 1 validator: it compares the input with cached index 0 and
            // refreshes combo 1.
            if (m_SelectedRingPorts == null || m_SelectedRingPorts.Count == 0)
            {
                return true;
            }
            ObjectId ringPort2Id;
            string ringPort2Name = null;
            bool isParsingToObjectIdSuccessful = false;
            // As in the ring port 1 validator, the flag is set when the input is a name rather
            // than an object id.
            if (!ObjectId.TryParse(inputValue.ToString(), out ringPort2Id))
            {
                ringPort2Name = inputValue.ToString();
                isParsingToObjectIdSuccessful = true;
                UpdateRingPorts();
            }

            var ringPort1Id = m_SelectedRingPorts[0].ConfigObject.CoreObject.Id;
            var ringPort1Name = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
            // Example: cache [P1, P2] and input P1 gives the same-port error.
            if ((!isParsingToObjectIdSuccessful && ringPort2Id == ringPort1Id) ||
                (isParsingToObjectIdSuccessful && ringPort2Name == ringPort1Name))
            {
                errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_SamePortSelected");
                errorInfo.ErrorState = ErrorState.Error;
            }
            // Combo 1 is refreshed with the same error info. The method always returns true.
            this[IdRingPort1ComboBox].Refresh(PropertyChangedReason.DataChanged, true, errorInfo);
            return true;
        }

        private object GetHandlerDiagnosticsCheckBox(PropertyAdapterBase info)
        {
            var errorCode = new AttributeAccessCode();
            // Defaults to false when the attribute cannot be read.
            var activateDiagnosticsCheckBoxBool = ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpDiagnosis, errorCode, false);
            return activateDiagnosticsCheckBoxBool;
        }

        private void SetHandlerDiagnosticsCheckBox(PropertyAdapterBase info, object value)
        {
            // Writes the value first, then logs it as text.
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>(Attributes.PnMrpDiagnosis, Convert.ToBoolean(value));

            var projectName = string.Empty;
            var name = string.Empty;
            var type = string.Empty;
            Mrp.Logging.MrpEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out projectName, out name, out type);
            Mrp.Logging.MrpEventSource.Logger.MrpDiagnosticsInterruptsChanged(projectName, name, type, ConfigObject.CoreObject.Id.ToString(), value.ToString());
        }

        #region Validation TCP Keep Alive Time-out

        private bool SecondLevelValidationTcpKeepAliveTextBox(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Any null argument fails validation.
            if (inputValue == null || typeContext == null || cultureInfo == null || errorInfo == null)
            {
                return false;
            }

            IPropertyValidateValue xddPropertyValidateValue = null;
            if (m_XddTcpKeepAliveTextBoxPropertyAdapter != null)
            {
                // The Xdd adapter is queried as a service provider for its validator.
                xddPropertyValidateValue = ((IServiceProvider)m_XddTcpKeepAliveTextBoxPropertyAdapter).GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
            }
            // Fails when there is no Xdd adapter or validator; otherwise the Xdd validator
            // decides.
            return xddPropertyValidateValue != null && xddPropertyValidateValue.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }

        #endregion

        private object GetHandlerPnActivateLoadLimitationCheckBox(PropertyAdapterBase info)
        {
            // Defaults to true when the attribute cannot be read.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnNRTFeedInLoadLimitationActivated, new AttributeAccessCode(), true);
        }

        private void SetHandlerPnActivateLoadLimitationCheckBox(PropertyAdapterBase info, object value)
        {
            // The cast throws if the value is not a boolean.
            Boolean isLoadLimitationActivated = (bool)value;

            AttributeAccessCode errorCode = new AttributeAccessCode();
            // This read is only a probe: the value is discarded, and the write below happens only
            // if the attribute can be read.
            ConfigObject.AttributeAccess.GetAnyAttribute<bool>(Attributes.PnNRTFeedInLoadLimitationActivated, errorCode, true);

            if (errorCode.IsOkay)
            {
                // Changing the model PN IF Interface Options Attribute, which is not set by the default setting so far.
                ConfigObject.AttributeAccess.SetAnyAttribute<bool>(Attributes.PnNRTFeedInLoadLimitationActivated, isLoadLimitationActivated);
            }
        }
    
        private bool SecondLevelValidationPnActivateLoadLimitationCheckBox(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Only a null value is rejected.
            if (inputValue == null)
            {
                return false;
            }
            return true;
        }

        private void SetEnabledStatusRedundancyRole()
        {
            // Returns without change when the role combo does not exist.
            if (this[IdRedundancyRoleComboBox] == null)
            {
                return;
            }

            // The role is parsed from the combo's current value, which the get handler supplies as
            // a number.
            PnMrpRole selectedRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), this[IdRedundancyRoleComboBox].PropertyValue.ToString());

            // With NotInRing the combo is enabled only when a domain ACF exists, so a role cannot
            // be chosen without a domain. Any other role keeps the combo enabled.
            if (selectedRole == PnMrpRole.NotInRing)
            {
                this[IdRedundancyRoleComboBox].Enable = (AcfMrpDomain != null);
            }
            else
            {
                this[IdRedundancyRoleComboBox].Enable = true;
            }
        }

        /// <summary>
        /// Set the Read Only status of "Activate load limitation" check box
        /// based on the Value of the check box is on central I/O Port
        /// If Control is plugged into PNIO subnet, the Read only of PN IF loadLimitation will be
        /// determined by the central I/O value
        /// </summary>
        private void SetReadOnlyStatusLoadLimitation()
        {
            // Returns without change when the control was removed from the template.
            if (this[IdActivateLoadLimitationCheckBox] == null)
            {
                return;
            }

            // With central IO communication, the checkbox is forced to true and becomes read-only.
            if (Utility.HasCentralInterfaceIoCommunication(ConfigObject))
            {
                this[IdActivateLoadLimitationCheckBox].ReadOnly = true;
                this[IdActivateLoadLimitationCheckBox].PropertyValue = true;
            }
            else
            {
                // Without central IO communication, the checkbox becomes editable again and its
                // value is left as it is.
                this[IdActivateLoadLimitationCheckBox].ReadOnly = false;
            }
        }
        private void SetEnabledStatusRingPortComboBoxes()
        {
            // Both combos must exist, because both are updated together.
            if (this[IdRingPort1ComboBox] == null || this[IdRingPort2ComboBox] == null)
            {
                return;
            }

            PnMrpRole selectedRole = PnMrpRole.NotInRing;
            if (this[IdRedundancyRoleComboBox] != null)
            {
                // Without a role combo, the role counts as NotInRing.
                selectedRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), this[IdRedundancyRoleComboBox].PropertyValue.ToString());
            }

            // A combo is editable only when it lists more than two ports.
            bool isWithMoreThanOneRingPort = this[IdRingPort1ComboBox].NamedValues.Count > 2 || this[IdRingPort2ComboBox].NamedValues.Count > 2;
            // Despite its name, the flag is true when the role is anything other than NotInRing.
            bool selectedRoleIsNotInRing = selectedRole != PnMrpRole.NotInRing;

            this[IdRingPort1ComboBox].Enable = selectedRoleIsNotInRing;
            this[IdRingPort2ComboBox].Enable = selectedRoleIsNotInRing;

            // Example: role Client, three candidate ports, and cached port 2 without ring
            // configuration leave combo 1 editable and combo 2 read-only.
            this[IdRingPort1ComboBox].ReadOnly = !selectedRoleIsNotInRing || !isWithMoreThanOneRingPort || !PnMrpSupportsRingConfig(1);
            this[IdRingPort2ComboBox].ReadOnly = !selectedRoleIsNotInRing || !isWithMoreThanOneRingPort || !PnMrpSupportsRingConfig(2);
        }

        private bool PnMrpSupportsRingConfig(int ringPortNumber)
        {
            // The position is 1-based; a position with no cached port counts as supported.
            bool retVal = true;
            if (m_SelectedRingPorts.Count >= ringPortNumber)
            {
                retVal = m_SelectedRingPorts[ringPortNumber - 1].AttributeAccess.GetAnyAttribute<bool>(Attributes.PnMrpSupportsRingConfig, new AttributeAccessCode(), false);
            }

            return retVal;
        }

        private void SetEnabledStatusActivateDiagnosticsCheckBox()
        {
            // Returns without change when the checkbox was removed or never created.
            if (this[IdActivateDiagnosticsCheckBox] == null)
            {
                return;
            }

            PnMrpRole selectedRole = PnMrpRole.NotInRing;
            if (this[IdRedundancyRoleComboBox] != null)
            {
                selectedRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), this[IdRedundancyRoleComboBox].PropertyValue.ToString());
            }

            // With NotInRing the checkbox is cleared, refreshed and disabled.
            if (selectedRole == PnMrpRole.NotInRing)
            {
                this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
                this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.LostChildNodes, false);
                this[IdActivateDiagnosticsCheckBox].Enable = false;
                return;
            }

            bool diagnosticsSupported = false;
            var ac = new AttributeAccessCode();
            // Enabled when any cached ring port reports a nonzero link-state diagnosis capability.
            if (m_SelectedRingPorts != null)
            {
                foreach (IConfigObject ringPort in m_SelectedRingPorts)
                {
                    uint linkDiagnosisCapability = ringPort.AttributeAccess.GetAnyAttribute<UInt32>(Attributes.PnLinkStateDiagnosisCapability, ac.GetNew(), 0);
                    if (linkDiagnosisCapability != 0)
                    {
                        diagnosticsSupported = true;
                        break;

                    }
                }
            }
            // Without support the checkbox is cleared; in every case enablement follows the
            // support.
            if (!diagnosticsSupported)
            {
                this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
                this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.LostChildNodes, false);
            }
            this[IdActivateDiagnosticsCheckBox].Enable = diagnosticsSupported;
        }
        #endregion

        private void InterfaceOptionsDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Builds the undo text for an interface-option change. A null command or an unknown
            // adapter gets placeholder text in all three outputs.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            // Slot 0 holds the control's heading and is filled per control; slots 1 and 2 hold the
            // interface heading and name, shared by all controls.
            var patchStrings = new object[3];
            patchStrings[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            patchStrings[2] = AttributeUtilities.GetName(ConfigObject);
            if (propertyAdapter.PropertyName == IdPnIoKeepARAtErrorCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_PnIoKeepARAtError");
                // Undo_Modify is patched with the three slots.
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdObFilterModeCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_FaultTaskCall");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdTcpKeepAliveTextBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_TcpKeepAliveText");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdTcpKeepAliveCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_TcpKeepAliveCheckBoxText");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdDeviceExchangeCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_DeviceExchangeMode");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdEnforceLegacyLLDPCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_EnforceLegacyLLDP");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdActivateLoadLimitationCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_ActivateLoadLimitation");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
        }

        private void MediaRedundancyDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Same scheme as InterfaceOptionsDescriptionProvider, for the media-redundancy
            // controls.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            // Slot 0 is filled per control, as above.
            var patchStrings = new object[3];
            patchStrings[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            patchStrings[2] = AttributeUtilities.GetName(ConfigObject);
            // The domain combo is not listed here because it has no description provider.
            if (propertyAdapter.PropertyName == IdActivateDiagnosticsCheckBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_ActivateDiagnostics");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdRedundancyRoleComboBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_RedundancyRole");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdRingPort1ComboBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_RingPort1Name");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == IdRingPort2ComboBox)
            {
                patchStrings[0] = Utility.GetResourceString("Heading_RingPort2Name");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), patchStrings);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
        }

        #region Tooltip methods
        private void OnToolTipRequest(object sender, ToolTipInfoEventArgs e)
        {
            // Senders that are not controls leave the event args unchanged.
            Control sendingControl = sender as Control;
            if (sendingControl == null)
            {
                return;
            }

            // Controls with any other name keep these empty values.
            ToolTipInfo toolTipInfo = new ToolTipInfo(string.Empty, string.Empty);

            if (sendingControl.Name == IdRingPort1ComboBox)
            {
                // The ring port 1 text is formatted with the cached first port's name, or with an
                // empty string when nothing is cached.
                string toolTipText = Utility.GetResourceString("Tooltip_RingPort1");
                string ringPortName = string.Empty;
                if (m_SelectedRingPorts != null && m_SelectedRingPorts.Count > 0)
                {
                    ringPortName = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
                }
                toolTipInfo.ToolTipStandardText = (MultiLanguageString)string.Format(toolTipText,
                    ringPortName);

                ITipInfoProvider tipInfoProvider = TipInfoProviderFactory.Create();
                TipInfo tipInfo;
                // Fixed help link for combo 1; the result of TryResolve is not checked.
                tipInfoProvider.TryResolve("oh-hlp:CTHWC/8121", null, out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
                tipInfoProvider.Dispose();
            }

            if (sendingControl.Name == IdRingPort2ComboBox)
            {
                string toolTipText = Utility.GetResourceString("Tooltip_RingPort2");
                string ringPortName = string.Empty;
                // Falls back to the first port when only one is cached, as the getter does.
                if (m_SelectedRingPorts != null)
                {
                    if (m_SelectedRingPorts.Count > 1)
                    {
                        ringPortName = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[1].ConfigObject);
                    }
                    else if (m_SelectedRingPorts.Count > 0)
                    {
                        ringPortName = PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPorts[0].ConfigObject);
                    }
                }
                toolTipInfo.ToolTipStandardText = (MultiLanguageString)string.Format(toolTipText,
                     ringPortName);

                ITipInfoProvider tipInfoProvider = TipInfoProviderFactory.Create();
                TipInfo tipInfo;
                // Fixed help link for combo 2; the result is not checked.
                tipInfoProvider.TryResolve("oh-hlp:CTHWC/8122", null, out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
                tipInfoProvider.Dispose();
            }

            // Both parts are copied into the event args.
            e.ToolTipText = toolTipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = toolTipInfo.CascadedTipInfo;
        }

        private void OnControlDisposed(object sender, EventArgs e)
        {
            // A null sender raises an exception; a sender that is not a control is ignored.
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            Control sendingControl = sender as Control;
            if (sendingControl == null)
            {
                return;
            }

            // Forgets the tooltip for the disposed control.
            if (m_ToolTipsInfo.ContainsKey(sendingControl.Name))
            {
                ToolTipInfo toolTipInfo = m_ToolTipsInfo[sendingControl.Name];

                m_ToolTipsInfo.Remove(sendingControl.Name);
                if (toolTipInfo != null)
                {
                    // Detaches the ring-port handler so that the ToolTipInfo no longer calls into
                    // this controller.
                    toolTipInfo.ToolTipInfoRequest -= OnToolTipRequest;
                }
            }

            // The disposed control no longer calls back into this controller.
            sendingControl.Disposed -= OnControlDisposed;
        }
        #endregion
        #region Private Members       
        /// <summary>
        /// Created only on first use by the MRP business-logic wrapper.
        /// </summary>
        private readonly Lazy<NotInRingHelper> m_NotInRingHelper = new Lazy<NotInRingHelper>();
        private IServiceProvider m_ViewContext;
        /// <summary>
        /// Set when the keep-alive text box adapter is built. The text box validator fails while it
        /// is null.
        /// </summary>
        private IPropertyAdapter m_XddTcpKeepAliveTextBoxPropertyAdapter;
        /// <summary>
        /// Contains the set of MRP related controls which have been sucessfully added to the PropertyViewController
        /// </summary>
        private HashSet<string> m_MRPControls;
        /// <summary>
        /// Created in the constructor and never replaced.
        /// </summary>
        readonly Dictionary<string, ToolTipInfo> m_ToolTipsInfo;
        /// <summary>
        /// Set in MrpSettingsButtonCallback only when the control is a Button.
        /// </summary>
        private Button m_MrpSettingsButton;
        /// <summary>
        /// Node whose link events are subscribed; OnDialogDestroy uses it to unsubscribe and then
        /// clears it.
        /// </summary>
        private IConfigBase m_node;

        #endregion

        /// <summary>
        /// Returns the per-instance prefix used for every control id of this controller.
        /// </summary>
        internal string GetControlPrefix()
        {
            return ControlPrefix;
        }
    }
}
