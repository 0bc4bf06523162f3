/*
 * Supplies the DNS configuration page of a device's property view and routes the page's grid
 * commands. The constructor builds one PnDnsGridManager and one PnDnsGridCommandTarget around it;
 * the same manager backs both the grid view description handed to the client and every add or
 * delete command. CreatePropertyAdapters has to run before GetClientCallbacks, because the
 * callbacks read the grid adapter it stores. The name-resolution combo box is added only when the
 * device supports name-based DNS addressing, and the value it writes decides whether the grid is
 * enabled. The command target is registered with the router while the user is inside the DNS or
 * advanced-configuration sections, and disposal unregisters it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.EditorSupport;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid;
using System.Xml;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI
{
    /// <summary>
    /// Acts as the property-view controller for the DNS page and also serves as a client callback
    /// target. The grid manager and command target it holds are shared with the grid description
    /// and the command router.
    /// </summary>
    internal class PnDnsConfigDialogController : PropertyViewControllerBase, IDisposable
    {
        #region Members

        /// <summary>
        /// Created in CreatePropertyAdapters and read in GetClientCallbacks, which dereferences it.
        /// Adapters therefore have to be created before the callbacks are requested.
        /// </summary>
        private PnDnsConfigGridPropertyAdapter m_PnDnsConfigGridPropertyAdapter;
        public const string s_DialogId = "DnsConfigDialogCPU";
        /// <summary>
        /// Client callback key under which the controller itself is handed out, next to
        /// "DnsAddressContainerTargetID".
        /// </summary>
        private const string m_DnsGridTargetId = "DnsConfigGridTargetId";
        /// <summary>
        /// WinForms grid control, obtained in DnsConfigGridRefresh. While it is null,
        /// SetDnsGridState leaves the grid untouched.
        /// </summary>
        private System.Windows.Forms.Control m_dnsGrid;
        private const string m_PvcAccName = "DnsConfigNodeId";
        private const string m_SectionName = "sec_DnsConfiguration";
        private const string m_AnchorId = "DnsConfigurationMenu";
        /// <summary>
        /// OnSectionChanged treats these five section ids, plus m_AnchorId, as one group for
        /// registering the command target.
        /// </summary>
        private const string m_CompleteAnchorId = "AdvancedConfigurationMenu.DnsConfigurationMenu";
        private const string m_CompleteAnchorIdWinAC = "AdvancedConfigurationTasksMenu.DnsConfigurationMenu";
        private const string m_AdvancedConfigurationAnchorId = "AdvancedConfigurationMenu";
        private const string m_AdvancedConfigurationAnchorIdWinAC = "AdvancedConfigurationTasksMenu";
        private ICommandRouter m_CommandRouter;
        private ICommandTarget m_PnDnsGridCommandTarget;
        private PnDnsGridManager m_DnsGridManager;
        /// <summary>
        /// Full section path of the DNS node, recorded by FillNodeInfo and returned by
        /// FindGotoInformation. It stays null until FillNodeInfo has been called with m_AnchorId.
        /// </summary>
        private string m_AnchorIdNodeInfo;

        /// <summary>
        /// Loads the command router through the DLC manager on first access and caches it for later
        /// calls.
        /// </summary>
        internal ICommandRouter CommandRouter
        {
            get
            {
                if(m_CommandRouter == null)
                {
                    m_CommandRouter = (ICommandRouter) WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter");
                }
                return m_CommandRouter;
            }
        }
        /// <summary>
        /// Resolved anew on each access from the config object's core context, which must be an
        /// IDlc for the cast to succeed.
        /// </summary>
        internal IWorkingContext WorkingContext
        {
            get
            {
                return ((IDlc)ConfigObject.ConfigObject.CoreObject.Context).WorkingContext;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The workingContext argument goes only to the grid manager; the controller's own
        /// WorkingContext property is derived from the config object instead. m_AnchorId is the
        /// only tree anchor given to the base class.
        /// </summary>
        public PnDnsConfigDialogController(IConfigBase configObject, string prefix, string dialogId, IWorkingContext workingContext, PnDnsAddressContainer addressContainer, bool readOnly)
            : base(configObject as IConfigBase, prefix, dialogId)
        {
            m_DnsGridManager = new PnDnsGridManager(configObject.ConfigObject, addressContainer, workingContext, readOnly);
            List<string> anchors = new List<string> { m_AnchorId };
            TreeAnchors = anchors;
            m_PnDnsGridCommandTarget = new PnDnsGridCommandTarget(m_DnsGridManager);
        }

        #region Prepare Xml etc.

        /// <summary>
        /// Removes both name-resolution controls from the template under the same support check
        /// that CreatePropertyAdaptersForPage uses, so the controls and their adapter are present
        /// together or not at all.
        /// </summary>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);

            if (!PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject))
            {
                RemoveControl(targetNode, "DnsConfigNameResolution");
                RemoveControl(targetNode, "DnsConfigNameResolutionCombobox");
            }
        }

        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject))
            {
                CreatePropertyAdaptersDnsConfiguration(propertyContainer);
            }
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// These values are stored in the "PnDnsConfigNameResolve" attribute and are not in
        /// declaration order: SetDnsServerAtDevice is 4. Only SetDnsServerAtProject (1) enables the
        /// grid and triggers adding a default address.
        /// </summary>
        public enum PnDnsConfigNameResolve
        {
            Disabled = 0,
            SetDnsServerAtDevice = 4,
            SetDnsServerAtProject = 1,
            SetDnsServerRemotely = 2
        }

        /// <summary>
        /// Serves both as the adapter's property name and as the indexer key used to configure the
        /// combo box.
        /// </summary>
        internal string IdDnsConfigNameComboBox
        {
            get
            {
                return "DnsConfigNameResolutionComboBox";
            }
        }
        #endregion

        #region Overrides

        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            OnRequestPropertyPageContentViaAbstraction(requestingTreeEntry, propertyContainer);
        }

        /// <summary>
        /// The grid adapter is created even when the container is null; in that case the
        /// null-conditional call simply skips adding it.
        /// </summary>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            base.CreatePropertyAdapters(propertyContainer);

            var workingContext = ((IDlc)ConfigObject.ConfigObject.CoreObject.Context).WorkingContext;

            m_PnDnsConfigGridPropertyAdapter = new PnDnsConfigGridPropertyAdapter("PnDnsConfigPropertyAdapter", workingContext);
            propertyContainer?.TryAddPropertyAdapter("PnDnsConfigPropertyAdapter", m_PnDnsConfigGridPropertyAdapter);          
        }

        /// <summary>
        /// Provides three entries: the controller under two keys, and a grid view description built
        /// from the adapter's value. That value becomes null if it is not IBrowsable.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            var dictionary = new Dictionary<string, object>();

            dictionary.Add("DnsAddressContainerTargetID", this);
            IBrowsable argument = m_PnDnsConfigGridPropertyAdapter.PropertyValue as IBrowsable;
            dictionary.Add("Siemens.Simatic.HwConfiguration.PNFunctions.DNSConfig.UI.PnDnsConfigGridViewDescription", new PnDnsConfigGridViewDescription(argument, m_DnsGridManager));

            dictionary.Add(m_DnsGridTargetId, this);

            return dictionary;
        }

        /// <summary>
        /// Called with the hosting control; the underlying WinForms control is fetched as a service
        /// and the enable state is applied at once.
        /// </summary>
        public void DnsConfigGridRefresh(IControl control)
        {
            m_dnsGrid = control.GetService<System.Windows.Forms.Control>();
            SetDnsGridState();
        }

        #region Navigation Tree

        /// <summary>
        /// The base result is discarded, so other anchors get null. For example, parent
        /// "AdvancedConfigurationMenu" with anchor "DnsConfigurationMenu" records
        /// "AdvancedConfigurationMenu.DnsConfigurationMenu", which equals m_CompleteAnchorId.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);

            IRequestedNodeInfo requestedNodeInfo = null;

            if (anchorId == m_AnchorId)
            {
                requestedNodeInfo = new RequestedNodeInfo(new MultiLanguageString(PNFunctions.Heading_DnsConfig), m_PvcAccName, m_SectionName);
                if (!String.IsNullOrEmpty(parentNodeId))
                {
                    m_AnchorIdNodeInfo = parentNodeId + "." + anchorId;
                }
                else
                {
                    m_AnchorIdNodeInfo = anchorId;
                }
            }

            return requestedNodeInfo;
        }

        #endregion

        /// <summary>
        /// Disposal runs only while the config object is still set.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy();

            if (ConfigObject != null)
            {
                Dispose();
            }
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Throws on a null container. The combo adapter is added and registered for changes to the
        /// "PnDnsConfigNameResolve" attribute before its values are filled.
        /// InitializeDnsConfigNameValuesComboBox looks the adapter up by id, so it must come after
        /// the add.
        /// </summary>
        internal void CreatePropertyAdaptersDnsConfiguration(IConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }
            var adapterDnsConfigName = CreateDnsConfigNamePropertyAdapter();

            propertyContainer.AddPropertyAdapter(adapterDnsConfigName.PropertyName, adapterDnsConfigName);
            RegisterForAttributeChange("PnDnsConfigNameResolve", adapterDnsConfigName);

            InitializeDnsConfigNameValuesComboBox();
        }

        internal PropertyAdapterBase CreateDnsConfigNamePropertyAdapter()
        {
            return CreateThinPropertyAdapter(IdDnsConfigNameComboBox, typeof(Int32), GetHandlerDnsConfigNameComboBox, SetHandlerDnsConfigNameComboBox);
        }

        /// <summary>
        /// Registers the command target only when moving into the group from outside it, and
        /// unregisters it only when leaving the group. For example, "DnsConfigurationMenu" to
        /// "AdvancedConfigurationMenu" does nothing, while "General" to "DnsConfigurationMenu"
        /// registers once.
        /// </summary>
        protected override void OnSectionChanged(string oldSection, string newSection)
        {
            base.OnSectionChanged(oldSection, newSection);

            if (oldSection == m_CompleteAnchorId || oldSection == m_AnchorId || oldSection == m_AdvancedConfigurationAnchorId || oldSection == m_CompleteAnchorIdWinAC || oldSection == m_AdvancedConfigurationAnchorIdWinAC)
            {
                if (newSection != m_CompleteAnchorId && newSection != m_AnchorId && newSection != m_AdvancedConfigurationAnchorId && newSection != m_CompleteAnchorIdWinAC && newSection != m_AdvancedConfigurationAnchorIdWinAC)
                {
                    UnRegisterCommandTarget();
                }
            }
            if (newSection == m_CompleteAnchorId || newSection == m_AnchorId || newSection == m_AdvancedConfigurationAnchorId || newSection == m_CompleteAnchorIdWinAC || newSection == m_AdvancedConfigurationAnchorIdWinAC)
            {
                if (oldSection != m_CompleteAnchorId && oldSection != m_AnchorId && oldSection != m_AdvancedConfigurationAnchorId && oldSection != m_CompleteAnchorIdWinAC && oldSection != m_AdvancedConfigurationAnchorIdWinAC)
                {
                    RegisterCommandTarget();
                }
            }
        }

        /// <summary>
        /// Falls back to Disabled (0) when the attribute is absent.
        /// </summary>
        private object GetHandlerDnsConfigNameComboBox(PropertyAdapterBase info)
        {
            Int32 nameResolveSetting = (Int32)ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnDnsConfigNameResolve", new AttributeAccessCode(), (Int32)PnDnsConfigNameResolve.Disabled);
            return nameResolveSetting;
        }

        /// <summary>
        /// An empty textual value is ignored. Choosing SetDnsServerAtProject (1) creates the
        /// AddDefaultDnsAddress command and executes it directly on the command target rather than
        /// through the router. The target skips the add when the manager is read-only. The grid
        /// state is refreshed last, so it reflects the value just written.
        /// </summary>
        private void SetHandlerDnsConfigNameComboBox(PropertyAdapterBase info, object value)
        {
            if (String.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            ConfigObject.AttributeAccess.SetAnyAttribute<Int32>("PnDnsConfigNameResolve", Convert.ToInt32(value));
            if (Convert.ToInt32(value) == (Int32)PnDnsConfigNameResolve.SetDnsServerAtProject)
            {
                var commandProcessor = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                ICommand command1 = commandProcessor?.CreateCommand("Hwcn.DnsConfiguration.AddDefaultDnsAddress");
                m_PnDnsGridCommandTarget?.Execute(command1);
            }
            SetDnsGridState();
        }

        /// <summary>
        /// Offers all four options. For a high-availability CPU (attribute value 1), the device and
        /// remote entries are removed, which relies on NamedValue equality for new instances;
        /// Disabled and project remain. Because at least two entries always remain, the &amp;=
        /// leaves Enable unchanged.
        /// </summary>
        private void InitializeDnsConfigNameValuesComboBox()
        {
            if (this[IdDnsConfigNameComboBox] != null)
            {
                List<NamedValue> namedValues = new List<NamedValue>()
                {
                     new NamedValue(new MultiLanguageString(PNFunctions.Heading_Disabled), (Int32)PnDnsConfigNameResolve.Disabled),
                     new NamedValue(new MultiLanguageString(PNFunctions.Heading_SetDnsServersAtDevice), (Int32)PnDnsConfigNameResolve.SetDnsServerAtDevice),
                     new NamedValue(new MultiLanguageString(PNFunctions.Heading_SetDnsServersInProject), (Int32)PnDnsConfigNameResolve.SetDnsServerAtProject),
                     new NamedValue(new MultiLanguageString(PNFunctions.Heading_SetDnsServersRemotely), (Int32)PnDnsConfigNameResolve.SetDnsServerRemotely),
                };

                if (ConfigObject.AttributeAccess.GetAnyAttribute<int>("IsHighAvailabilityCpu", new AttributeAccessCode(), 0) == 1)
                {
                    namedValues.Remove(new NamedValue(new MultiLanguageString(PNFunctions.Heading_SetDnsServersAtDevice), (Int32)PnDnsConfigNameResolve.SetDnsServerAtDevice));
                    namedValues.Remove(new NamedValue(new MultiLanguageString(PNFunctions.Heading_SetDnsServersRemotely), (Int32)PnDnsConfigNameResolve.SetDnsServerRemotely));
                }

                this[IdDnsConfigNameComboBox].Enable &= namedValues.Count > 0;
                this[IdDnsConfigNameComboBox].ReadOnly = false;

                this[IdDnsConfigNameComboBox].NamedValues = namedValues;
                this[IdDnsConfigNameComboBox].Refresh(PropertyChangedReason.New, true);
            }
        }

        /// <summary>
        /// Only "DnsGridGotoInformation" maps to a section, the path recorded by FillNodeInfo, with
        /// an empty control id. Every other name yields empty strings and false.
        /// </summary>
        public bool FindGotoInformation(string attributeName, out string sectionId, out string controlId)
        {
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            if (attributeName == "DnsGridGotoInformation")
            {
                sectionId = m_AnchorIdNodeInfo;
                controlId = "";
                return true;
            }
            sectionId = "";
            controlId = "";
            return false;
        }

        #endregion

        /// <summary>
        /// The grid is enabled only for SetDnsServerAtProject (1); without a config object, the
        /// setting counts as 0. When the grid is not yet known or name-based DNS is unsupported,
        /// its Enabled state is left as it was.
        /// </summary>
        public void SetDnsGridState()
        {
            Int32 nameResolveSetting = 0;
            if (ConfigObject != null)
            {
                nameResolveSetting = (Int32)ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnDnsConfigNameResolve", new AttributeAccessCode(), (Int32)PnDnsConfigNameResolve.Disabled);
            }

            bool isHwCreateDnsNameSupported = PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject);

            if ((m_dnsGrid != null) && isHwCreateDnsNameSupported)
            {
                m_dnsGrid.Enabled = false;

                if (nameResolveSetting == 1)
                {
                    m_dnsGrid.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Subscribes the target at container level for add, Delete and add-default;
        /// RemoveDnsAddresses is not in this list.
        /// </summary>
        private void RegisterCommandTarget()
        {
            CommandRouter.RegisterCommandTarget(CommandRoutingLevel.ContainerLevel, m_PnDnsGridCommandTarget, new string[] { PnDnsGridCommandTarget.CommandAddDnsAddress, CommonCommandRef.Delete, PnDnsGridCommandTarget.CommandHwcnDnsConfigurationAddDefaultDnsAddress});
        }
        private void UnRegisterCommandTarget()
        {
            CommandRouter.UnregisterCommandTarget(m_PnDnsGridCommandTarget);
        }
        /// <summary>
        /// Unregistering needs the target field, so it runs before that field is cleared. The
        /// manager is disposed first and the grid control last.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (m_DnsGridManager != null)
                {
                    m_DnsGridManager.Dispose();
                    m_DnsGridManager = null;
                }
                UnRegisterCommandTarget();
                m_PnDnsGridCommandTarget = null;

                if (m_dnsGrid != null)
                {
                    m_dnsGrid.Dispose();
                    m_dnsGrid = null;

                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }


    /// <summary>
    /// Maps DNS command ids onto calls to the shared PnDnsGridManager and controls the visibility
    /// of those commands.
    /// </summary>
    internal class PnDnsGridCommandTarget : ICommandTarget
    {
        public const string CommandAddDnsAddress = "Hwcn.DnsConfiguration.AddDnsAddress";
        public const string CommandHwcnDnsConfigurationRemoveDnsAddresses = "Hwcn.DnsConfiguration.RemoveDnsAddresses";
        public const string CommandHwcnDnsConfigurationAddDefaultDnsAddress = "Hwcn.DnsConfiguration.AddDefaultDnsAddress";

        private PnDnsGridManager m_PnDnsManager;
        public PnDnsGridCommandTarget(PnDnsGridManager manager)
        {
            m_PnDnsManager = manager;
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Delete and RemoveDnsAddresses both pass the command objects to the manager. Both add
        /// commands do nothing on a read-only manager but still report Executed. A null command or
        /// an unknown id yields Failed.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            CommandReturnCodes result = CommandReturnCodes.Failed;

            if (command != null)
            {
                switch (command.CommandID)
                {
                    case CommonCommandRef.Delete:
                    case CommandHwcnDnsConfigurationRemoveDnsAddresses:
                        {
                            m_PnDnsManager.RemoveDnsAddresses(command.CommandObjects);
                            result = CommandReturnCodes.Executed;
                            break;
                        }
                    case CommandAddDnsAddress:
                        {
                            if (!m_PnDnsManager.IsReadOnly)
                            {
                                // False adds an ordinary address; the add-default branch below
                                // passes true.
                                var defaultaddress = false;
                                m_PnDnsManager.AddDnsAddress(defaultaddress);
                            }

                            result = CommandReturnCodes.Executed;
                            break;
                        }
                    case CommandHwcnDnsConfigurationAddDefaultDnsAddress:
                        {
                            if (!m_PnDnsManager.IsReadOnly)
                            {
                                var defaultaddress = true;
                                m_PnDnsManager.AddDnsAddress(defaultaddress);
                            }

                            result = CommandReturnCodes.Executed;
                        }
                        break;
                }
            }

            return new CommandResult(result);
        }

        /// <summary>
        /// Returns true only when every item is a grid row; a null list gives false, while an empty
        /// list gives true.
        /// </summary>
        private bool ShouldHandle(System.Collections.IList commandObjects)
        {
            if (commandObjects == null)
            {
                return false;
            }
            foreach (var item in commandObjects)
            {
                if (!(item is PnDnsConfigGridRowBrowsable))
                {
                    return false;
                }
            }
            return true;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.ContinueUndo;
        }

        /// <summary>
        /// Claims Delete only when all command objects are grid rows. It always claims both add
        /// commands, and returns false for a null command or a missing manager.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            bool isResponsible = false;
            if (command == null)
            {
                return false;
            }

            if(m_PnDnsManager == null)
            {
                return false;
            }

            switch (command.CommandID)
            {
                case CommonCommandRef.Delete:
                    {
                        isResponsible = ShouldHandle(command.CommandObjects);
                    }
                    break;
                case CommandAddDnsAddress:
                    {
                        isResponsible = true;
                    }
                    break;
                case CommandHwcnDnsConfigurationAddDefaultDnsAddress:
                    {
                        isResponsible = true;
                    }
                    break;
            }

            return isResponsible;
        }

        /// <summary>
        /// For Delete with objects, returns false without touching updateUI when the manager is
        /// read-only or when the first object is a list containing an empty-row placeholder.
        /// Otherwise the command is shown and enabled exactly when the target is responsible.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            bool result = IsResponsible(command);

            if(command == null)
            {
                return result;
            }

            if (updateUI == null)
            {
                return result;
            }

            if (command.CommandID == CommonCommandRef.Delete)
            {
                if (command.CommandObjects != null)
                {
                    if (m_PnDnsManager.IsReadOnly)
                    {
                        return false;
                    }

                    // Unlike ShouldHandle, the selection here is read as a list nested in the
                    // first command object.
                    var selection = command.CommandObjects.Count > 0 ? command.CommandObjects[0] as System.Collections.IList : null;
                    if(selection != null)
                    {
                        foreach (var item in selection)
                        {
                            if (item is IEmptyRowIdentifier)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            if (result)
            {
                updateUI.Visible = true;
                updateUI.Enabled = true;
            }
            else
            {
                updateUI.Visible = false;
                updateUI.Enabled = false;
            }
            return result;
        }

        /// <summary>
        /// Detailed and tooltip texts keep their placeholder values. Only the simple description is
        /// chosen per id, and the add-default command falls into the default branch.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = "ReturnSimpleDescription";
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";

            if (command == null)
            {
                return;
            }
            switch (command.CommandID)
            {
                case CommonCommandRef.Delete:
                    simpleDescription = PNFunctions.RedoUndo_DnsConfig_RemovingAddresses;
                    break;
                case CommandAddDnsAddress:
                    simpleDescription = PNFunctions.RedoUndo_DnsConfig_AddingAddress;
                    break;
                case CommandHwcnDnsConfigurationRemoveDnsAddresses:
                    simpleDescription = PNFunctions.RedoUndo_DnsConfig_RemovingAddresses;
                    break;
                default:
                    simpleDescription = "Should not happend!";
                    break;
            }
        }
    }
}
