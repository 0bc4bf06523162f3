/*
 * Drives one numbered MRP instance row of the multiple media redundancy page for a PROFINET
 * interface submodule. It holds no values of its own. Each control's getter reads the
 * configuration model, and each setter writes through helpers, logs the change and asks the owning
 * PnMrpMultipleInstancePVC to refresh. The dialog XML template is first stamped with
 * instance-specific control ids. Then CreatePropertyAdaptersRedundancySettings binds those ids to
 * handlers and fills the combo box lists. Attribute-change events on the domain instances and
 * ports refresh the controls when a change is raised during undo. Register and unregister calls
 * are expected to come in pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions.ComponentModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI
{
    /// <summary>
    /// One handler exists per MRP instance number. The owning view object supplies control
    /// creation, refresh and enabling, and this class supplies the values and validation for its
    /// own instance's controls.
    /// </summary>
    public class PnMrpMultipleInstancePVCHandler 
    {
        /// <summary>
        /// Instance number this handler serves. It is used as a prefix for every control id and as
        /// the key for reading and writing per-instance MRP data.
        /// </summary>
        private readonly int m_InstanceNumber;

        /// <summary>
        /// Cached ring port names shown in the two combo boxes. Null means "not read yet", so the
        /// getter reloads from the model. An empty string means "read, nothing selected". Several
        /// methods reset these to null to force a reload on the next refresh.
        /// </summary>
        private string m_RingPort1;
        private string m_RingPort2;
        /// <summary>
        /// Domain this instance belongs to, looked up once in the constructor. It is replaced when
        /// the user picks a domain, and is null while no domain is assigned. Most enabling
        /// decisions hang on it.
        /// </summary>
        private IConfigBase m_MediaRedDomain;

        public IConfigBase MrpDomain
        {
            get { return m_MediaRedDomain; }
        }

        /// <summary>
        /// Interface submodule whose MRP instance is edited. Every model read and write goes
        /// through it.
        /// </summary>
        private readonly IConfigBase m_InterfaceSubmodule;
        private readonly MultipleMrpInterfaceSubmoduleHandler m_MultipleMrpInterfaceSubmoduleHandler;

        /// <summary>
        /// Owning view object. It creates the property adapters and performs all control refreshing
        /// and enabling.
        /// </summary>
        private readonly PnMrpMultipleInstancePVC m_MultipleInstancePVC;
        
        /// <summary>
        /// XML template names searched for and then renamed per instance in
        /// ConstructXmlDialogContainingNode.
        /// </summary>
        private const string s_SectionIdMultipleMediaRedundancy = "sec_MultipleMediaRedundancy";
        private const string s_SectionIdMultipleMediaRedundancyHeader = "sec_MultipleMediaRedundancyHeader";
        /// <summary>
        /// Suffix appended to the domain section id when navigating to the domain settings page.
        /// </summary>
        private const string s_MainHeader = "_MainHeader";
        private const string s_IdFrameGroupManager =
            "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";
        /// <summary>
        /// Upper bound on active MRP instances in one domain, checked by the role validation.
        /// </summary>
        private const int s_MrpMaximumDevices = 50;

        /// <summary>
        /// Only set when a domain exists at initialization, because only then is the click handler
        /// attached.
        /// </summary>
        private Button m_MrpSettingsButton;

        /// <summary>
        /// Lazily resolved services, cached after the first access by the properties below.
        /// </summary>
        private IHwcnDomainManagementProvider m_HwcnDomainManagementProvider;
        private IMrpInstanceHelperInternal m_MrpInstanceHelperInternal;
        private IPnIfMrpContextProvider m_PnInterfaceMrpContextProvider;
        private IPnIfMrpHelper m_PnMrpHelper;

        /// <summary>
        /// Control ids built as "&lt;instance&gt;_&lt;name&gt;", so controls of several instances
        /// on one page stay distinct. For instance 2 the first ring port box is
        /// "2_RingPort1ComboBox".
        /// </summary>
        private readonly string m_IdMRPInstanceTextBox;
        private readonly string m_IdMRPDomainComboBox;
        private readonly string m_IdRedundancyRoleComboBox;
        private readonly string m_IdRingPort1ComboBox;
        private readonly string m_IdRingPort2ComboBox;
        private readonly string m_IdActivateDiagnosticsCheckBox;
        private readonly string m_IdMrpSettingsButton;
        
        /// <summary>
        /// Resolved on first use from the working context of the interface submodule, then reused.
        /// </summary>
        private IHwcnDomainManagementProvider HwcnDomainManagementProvider  
        {
            get { return m_HwcnDomainManagementProvider ??
                        (m_HwcnDomainManagementProvider = GeneralUtilities.GetWorkingContext(m_InterfaceSubmodule).DlcResolver.Get<IHwcnDomainManagementProvider>()); }
        }

        /// <summary>
        /// Depends on HwcnDomainManagementProvider, so it also resolves that provider on first use.
        /// </summary>
        private IMrpInstanceHelperInternal MrpInstanceHelper
        {
            get { return m_MrpInstanceHelperInternal ?? 
                       (m_MrpInstanceHelperInternal = HwcnDomainManagementProvider.GetDomainManagementFeature<IMrpInstanceHelperInternal>()); }    
        }
        
        /// <summary>
        /// Resolved from the same working context as the domain management provider, and cached.
        /// </summary>
        private IPnIfMrpContextProvider PnInterfaceMrpContextProvider
        {
            get { return m_PnInterfaceMrpContextProvider ?? 
                    (m_PnInterfaceMrpContextProvider = GeneralUtilities.GetWorkingContext(m_InterfaceSubmodule).DlcResolver.Get<IPnIfMrpContextProvider>());    }  
        }

        /// <summary>
        /// Obtained through PnInterfaceMrpContextProvider, which it resolves on first use.
        /// </summary>
        private IPnIfMrpHelper PnMrpHelper
        {
            get { return m_PnMrpHelper ?? 
                        (m_PnMrpHelper = PnInterfaceMrpContextProvider.GetPnIfMrpContext<IPnIfMrpHelper>()); }
        }
        
        /// <summary>
        /// Fills only fields and control ids. Event registration and adapter creation happen later
        /// through RegisterAttributeChange and CreatePropertyAdaptersRedundancySettings.
        /// </summary>
        public PnMrpMultipleInstancePVCHandler(IConfigBase configObject, int instance, PnMrpMultipleInstancePVC multipleInstancePVC)
        {
            m_InstanceNumber = instance;
            m_RingPort1 = null;
            m_RingPort2 = null;
            
            m_InterfaceSubmodule = configObject;
            m_MultipleMrpInterfaceSubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(configObject);
            m_MultipleInstancePVC = multipleInstancePVC;
            
            // Current domain assignment of this instance. A null result leaves the
            // domain-dependent controls disabled.
            m_MediaRedDomain = MultipleMrpDataUtilities.GetDomainOfInstance(configObject, instance);

            // Each id carries the instance number, matching the generic ids mapped in
            // GetXmlDialogNodeAttributeValues.
            m_IdMRPInstanceTextBox = string.Format("{0}_MRPInstanceTextBox", instance);
            m_IdMRPDomainComboBox = string.Format("{0}_MRPDomainComboBox", instance);
            m_IdRedundancyRoleComboBox = string.Format("{0}_RedundancyRoleComboBox", instance);
            m_IdRingPort1ComboBox = string.Format("{0}_RingPort1ComboBox", instance);
            m_IdRingPort2ComboBox = string.Format("{0}_RingPort2ComboBox", instance);
            m_IdMrpSettingsButton = string.Format("{0}_MrpSettingsButton", instance);
            m_IdActivateDiagnosticsCheckBox = string.Format("{0}_ActivateDiagnosticsCheckBox", instance);
        }

        /// <summary>
        /// Name attribute of the assigned domain, or an empty string when no domain is assigned or
        /// the attribute is absent. It is used in the size-exceeded message.
        /// </summary>
        public string MRPDomainName
        {
            get
            {
                if (MrpDomain != null)
                {
                    return ((IConfigObject) MrpDomain).AttributeAccess.GetAnyAttribute<string>("Name", 
                        new AttributeAccessCode(), string.Empty);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// All control refreshes go through the owning view so it can re-read values via the
        /// registered getters.
        /// </summary>
        private void RefreshControl(string controlId)
        {
            m_MultipleInstancePVC.RefreshControl(controlId);
        }

        /// <summary>
        /// Reacts only to domain changes raised during undo. Direct edits refresh through the set
        /// handler, which calls RefreshAfterDomainSetting.
        /// </summary>
        private void OnMrpDomainChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            // Any change not created during undo is ignored here.
            if (!eventArgs.CreatedDuringUndo)
            {
                return;
            }
            
            // Rebuilds the domain list and also refreshes the role box, since role validation
            // depends on the domain.
            UpdateMRPDomainComboBox();
           
        }
       
        /// <summary>
        /// Handles role changes raised during undo. It redraws the role box and recomputes whether
        /// diagnostics can be enabled.
        /// </summary>
        private void OnMrpRoleChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            if (!eventArgs.CreatedDuringUndo)
            {
                return;
            }
            RefreshControl(m_IdRedundancyRoleComboBox);
            SetEnabledStatusActivateDiagnosticsCheckBox();
        }
        
        /// <summary>
        /// Handles ring port selection changes raised during undo on any port of the submodule.
        /// </summary>
        private void OnSelectedRingPortChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            if (!eventArgs.CreatedDuringUndo)
            {
                return;
            }

            // Dropping the caches makes the getters re-read the selected ports instead of showing
            // stale names.
            m_RingPort1 = null;
            m_RingPort2 = null;
            
            RefreshControl(m_IdRingPort1ComboBox);
            RefreshControl(m_IdRingPort2ComboBox);
            SetEnabledStatusActivateDiagnosticsCheckBox();
        }
        
        /// <summary>
        /// Click handler of the domain settings button. It opens the MRP section of the subnet view
        /// for this instance's domain.
        /// </summary>
        private void OnMrpSettingsButtonPressed(object sender, EventArgs e)
        {
            // No domain means there is no section to navigate to.
            if(m_MediaRedDomain == null)
            {
                return;
            }

            // Navigation needs a view context; without one the click does nothing.
            if(m_MultipleInstancePVC.ViewContext != null)
            {
                // The domain number selects the target section. It is derived from the domain
                // object and its name.
                int domainNumber = DomainManagementUtility.GetNumberOfDomain(m_MediaRedDomain, AttributeUtilities.GetName((IConfigObject) m_MediaRedDomain));

                // Follows the subnet relation of the domain to get the object whose view will be
                // opened.
                int deviceContainerRelationId = (int)DomainData.Subnet;
                ICoreObject frameOfViewToBeOpened =
                    m_MediaRedDomain.CoreObject.GetLinkedObject((RelationId) deviceContainerRelationId);
                const string mrpSectionId = "secMrp_";

                // For domain number 1 this yields "secMrp_1_MainHeader".
                string inputArgForCorrespondingSection = mrpSectionId + domainNumber + s_MainHeader;
                GeneralUtilities.GotoSection(frameOfViewToBeOpened, inputArgForCorrespondingSection, string.Empty,
                    m_MultipleInstancePVC.ViewContext, "LogicalNet", s_IdFrameGroupManager);
            }

        }

        /// <summary>
        /// Clones nothing. It edits the given template in place and returns the header page renamed
        /// for this instance.
        /// </summary>
        internal XmlNode ConstructXmlDialogContainingNode(XmlNode dialogDescription)
        {
            // Once renamed, the page no longer matches the header name, so a second call on the
            // same description would find no page and fail on the null result.
            XmlNode returnNode = dialogDescription.SelectSingleNode("//Page[@name='" + s_SectionIdMultipleMediaRedundancyHeader + "']");
            // For instance 3 the page becomes "sec_MRPInstance_3", and its text is the localized
            // heading followed by "3".
            returnNode.Attributes["name"].Value = string.Format("sec_MRPInstance_{0}", m_InstanceNumber);
            returnNode.Attributes["text"].Value = string.Format("{0}{1}", Common.Utility.GetResourceString("Heading_MrpInstance"), m_InstanceNumber);

            // A leading "//" makes the XPath search from the document root, not only below
            // returnNode. It returns the first matching section in the document.
            XmlNode xmlMediaRedSection = returnNode.SelectSingleNode("//Section[@name='" + s_SectionIdMultipleMediaRedundancy + "']");
            // The name gets a suffix, so "sec_MultipleMediaRedundancy" becomes
            // "sec_MultipleMediaRedundancy_3" for instance 3.
            xmlMediaRedSection.Attributes["name"].Value += string.Format("_{0}", m_InstanceNumber);

            ConstructXmlDialogNodeAttributes(xmlMediaRedSection);

            return returnNode;
        }

        /// <summary>
        /// Walks two levels below the section. The first level holds the tree path nodes and the
        /// second the control nodes. Deeper nodes are not visited.
        /// </summary>
        private void ConstructXmlDialogNodeAttributes(XmlNode mrpSection)
        {
            // A fresh mapping from generic template ids to this instance's ids.
            Dictionary<string, string> attributeValues = GetXmlDialogNodeAttributeValues(); 

            foreach (XmlNode treepathNode in mrpSection.ChildNodes)
            {
                // iterate over all sections
                foreach (XmlNode controlNode in treepathNode)
                {
                    // Nodes without a controlId are skipped. This also keeps a null key away from
                    // TryGetValue, which would throw.
                    if (!string.IsNullOrEmpty(controlNode.Attributes["controlId"]?.Value))
                    {
                        // Unknown control ids leave attributeValue null, so those nodes stay
                        // unchanged.
                        attributeValues.TryGetValue(controlNode.Attributes["controlId"]?.Value, out var attributeValue);

                        if (!string.IsNullOrEmpty(attributeValue))
                        {
                            SetXmlDialogContainingNodeAttributes(controlNode, attributeValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The second parameter is the new instance-specific id. It replaces the controlId and the
        /// Tag and AccessibleName property values.
        /// </summary>
        private static void SetXmlDialogContainingNodeAttributes(XmlNode controlNode, string controlId)
        {
            controlNode.Attributes["controlId"].Value = controlId;
            // Both Properties children must exist in the template, otherwise SelectSingleNode
            // returns null and the assignment throws.
            controlNode.SelectSingleNode(".//Properties[@name='Tag']").Attributes["value"].Value = controlId;
            controlNode.SelectSingleNode(".//Properties[@name='AccessibleName']").Attributes["value"].Value = controlId;
        }

        /// <summary>
        /// Keys are the generic ids used in the XML template; values are this instance's ids built
        /// in the constructor.
        /// </summary>
        private Dictionary<string, string> GetXmlDialogNodeAttributeValues()
        {
            return new Dictionary<string, string>
            {
                { "MRPInstanceTextBox", m_IdMRPInstanceTextBox },
                { "MRPDomainComboBox", m_IdMRPDomainComboBox },
                { "RedundancyRoleComboBox", m_IdRedundancyRoleComboBox },
                { "RingPort1ComboBox", m_IdRingPort1ComboBox },
                { "RingPort2ComboBox", m_IdRingPort2ComboBox },
                { "MrpSettingsButton", m_IdMrpSettingsButton },
                { "ActivateDiagnosticsCheckBox", m_IdActivateDiagnosticsCheckBox },
            };
        }

        /// <summary>
        /// Without a domain the settings button is disabled and no click handler is attached. With
        /// a domain the handler is attached only if the control really is a Button.
        /// </summary>
        internal void InitilizeMRPDomainButton(Control control)
        {
            if (m_MediaRedDomain == null)
            {
                m_MultipleInstancePVC.SetEnabledStatusOfControl(m_IdMrpSettingsButton, false);
                 
            } else
            {
                m_MrpSettingsButton = control as Button;
                if(m_MrpSettingsButton != null)
                {
                    m_MrpSettingsButton.Click += OnMrpSettingsButtonPressed;
                }                
            }           
        }

        /// <summary>
        /// Used after a domain change. It rebuilds the domain list, then refreshes the role box so
        /// its validation runs against the new domain.
        /// </summary>
        internal void UpdateMRPDomainComboBox()
        {
            InitilizeMrpDomainNames();
            RefreshControl(m_IdRedundancyRoleComboBox);
        }

        /// <summary>
        /// Rebuilds the role value list, for example after multiple-instance activation changes.
        /// </summary>
        internal void UpdateMRPRoles()
        {
            InitilizeMRPRoles();
        }
        
        /// <summary>
        /// Clears the caches before refreshing so both ring port getters read the model again.
        /// </summary>
        internal void RefreshRingPortComboboxes()
        {
            m_RingPort1 = null;
            m_RingPort2 = null;
            RefreshControl(m_IdRingPort1ComboBox);
            RefreshControl(m_IdRingPort2ComboBox);
        }

        /// <summary>
        /// Subscribes to role and domain changes on every domain instance of the submodule, and to
        /// ring port selection on every port. Only the objects linked at the time of the call are
        /// covered.
        /// </summary>
        internal void RegisterAttributeChange()
        {
            if (m_InterfaceSubmodule != null)
            {
                // Referenced objects are left out, so only the submodule's own domain instances
                // are visited.
                var instancesOfIfSubmodule = m_InterfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances,
                    GetLinkedObjectsFlags.OmitAllReferencedObjects);
            
                foreach (ICoreObject instance in instancesOfIfSubmodule)
                {
                    // Maps each core object to its configuration wrapper, which carries the event
                    // registry.
                    IConfigBase snmpConfigref = m_InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(instance);
                    
                    ((IConfigObject) snmpConfigref).Events.RegisterAttributeChanged("PnInstanceMrpRole", OnMrpRoleChanged);
                    ((IConfigObject) snmpConfigref).Events.RegisterAttributeChanged("PnMrpDomain", OnMrpDomainChanged);
                    
                }

                // Ring port selection lives on the port modules, so each port gets its own
                // subscription.
                foreach(IConfigBase portmodule in NavigationUtilities.GetPortModules((IConfigObject) m_InterfaceSubmodule))
                {
                    ((IConfigObject) portmodule).Events.RegisterAttributeChanged("PnMrpIsSelectedRingPort", OnSelectedRingPortChanged);
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterAttributeChange over the same relations. It removes the handlers from
        /// every instance and port that is still linked.
        /// </summary>
        internal void UnregisterAttributeChange()
        {
            if (m_InterfaceSubmodule != null)
            {
                var instancesOfIfSubmodule = m_InterfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.OmitAllReferencedObjects);
            
                foreach (ICoreObject instance in instancesOfIfSubmodule)
                {

                    IConfigBase snmpConfigref = m_InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(instance);
                    
                    ((IConfigObject) snmpConfigref).Events.UnregisterAttributeChanged("PnInstanceMrpRole", OnMrpRoleChanged);
                    ((IConfigObject) snmpConfigref).Events.UnregisterAttributeChanged("PnMrpDomain", OnMrpDomainChanged);
                    
                }

                foreach (IConfigBase portmodule in NavigationUtilities.GetPortModules((IConfigObject) m_InterfaceSubmodule))
                {
                    ((IConfigObject) portmodule).Events.UnregisterAttributeChanged("PnMrpIsSelectedRingPort", OnSelectedRingPortChanged);
                }
            }
        }

        /// <summary>
        /// Order matters: each combo box gets its value list right after its adapter is created,
        /// and enabled states are set once the relevant adapters exist.
        /// </summary>
        internal void CreatePropertyAdaptersRedundancySettings(ConfigPropertyContainer propertyContainer)
        {
            // The instance number box is read-only: it has a getter but no setter or validation.
            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdMRPInstanceTextBox, typeof (string), GetHandlerMRPInstanceTextBox);

            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdMRPDomainComboBox, typeof (string),
                GetHandlerMRPDomainComboBox, SetHandlerMRPDomainComboBox, 
                SecondLevelValidationMrpDomain, MultipleMediaRedundancyDescriptionProvider);
            
            // Fills the domain list from the subnet's media redundancy domains.
            InitilizeMrpDomainNames();

            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdRedundancyRoleComboBox, typeof(PnMrpRole),
                GetHandlerRedundancyRoleComboBox, SetHandlerRedundancyRoleComboBox, 
                SecondLevelValidationRedundancyRole, MultipleMediaRedundancyDescriptionProvider);
            
            InitilizeMRPRoles();
            
            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdRingPort1ComboBox, typeof (string),
                GetHandlerRingPort1ComboBox, SetHandlerRingPort1ComboBox, 
                SecondLevelValidationRingPort1, MultipleMediaRedundancyDescriptionProvider);
            
            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdRingPort2ComboBox, typeof (string),
                GetHandlerRingPort2ComboBox, SetHandlerRingPort2ComboBox,
                SecondLevelValidationRingPort2, MultipleMediaRedundancyDescriptionProvider);

            // Both ring port boxes list all ports of the submodule.
            InitilizeRingPortCombobox();
            
            // Enables or disables the domain, role and ring port boxes according to whether a
            // domain is assigned, and resets the ring port caches.
            SetEnabledStatusForMediaRedundancyUiElements();

            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdActivateDiagnosticsCheckBox, typeof (bool),
                GetHandlerDiagnosticsCheckBox, SetHandlerDiagnosticsCheckBox);
            
            // Runs again after the checkbox adapter exists, so its enabled state is applied to a
            // real control.
            SetEnabledStatusActivateDiagnosticsCheckBox();

            // The settings button needs no value handlers; its click is wired separately in
            // InitilizeMRPDomainButton.
            m_MultipleInstancePVC.CreateThinPropertyAdapter(propertyContainer, m_IdMrpSettingsButton, typeof (bool));
        }

        /// <summary>
        /// Displays the instance number as text, for example "2".
        /// </summary>
        private object GetHandlerMRPInstanceTextBox(PropertyAdapterBase info)
        {
            return m_InstanceNumber.ToString();
        }

        /// <summary>
        /// Reads the domain from the model on every call instead of using the cached field, so the
        /// box reflects undo and external changes.
        /// </summary>
        private object GetHandlerMRPDomainComboBox(PropertyAdapterBase info)
        {
            // Instance number 0 never has a domain here and shows as empty.
            if ((m_InterfaceSubmodule != null)&&(m_InstanceNumber != 0))
            {
                var domainObject = MultipleMrpDataUtilities.GetDomainOfInstance(m_InterfaceSubmodule, m_InstanceNumber);
                if(domainObject != null)
                {
                    return AttributeUtilities.GetName((IConfigObject) domainObject);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Assigns this instance to the media redundancy domain with the chosen name. It updates
        /// the cached domain, refreshes the view and logs the change.
        /// </summary>
        private void SetHandlerMRPDomainComboBox(PropertyAdapterBase info, object value)
        {
            string mediaRedDomainName = Convert.ToString(value);
            // Walks up from the submodule to find its node. Without a node or subnet nothing is
            // changed and nothing is logged.
            var node = NavigationUtilities.GetNode(m_InterfaceSubmodule, 3);
            if (node == null)
            {
                return;
            }

            var subNet = NavigationUtilities.GetSubnet((IConfigObject) ((IConfigObject) node).ConfigObject);
            if(subNet == null)
            {
                return;
            }

            // Domains linked to the subnet; only those with the media redundancy type are
            // candidates.
            var subnetDomains = ((IConfigObject) subNet).LinkAccess.GetObjectCollection((int)SubnetData.Domains);
            
            string domainName = string.Empty;
            string deviceName = string.Empty;
            string subnetName = string.Empty;

            // Every domain is checked, so if two media redundancy domains share a name, the last
            // match wins as m_MediaRedDomain.
            foreach (IConfigObject domain in subnetDomains)
            {
                var analyzed = domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType",
                    new AttributeAccessCode(), (byte) 0);

                // A missing PnDomainType reads as 0 and never matches the media redundancy type.
                if ((AttributeUtilities.GetName(domain) == mediaRedDomainName) && (analyzed == (byte)PnDomainType.MediaRedudancyDomain))
                {
                    //set new mrp instance in the corresponding acfdomain 
                    AcfMediaRedDomain acfMrpDomain = domain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                    if(acfMrpDomain != null){
                        // Adding the participant through the domain's ACF is what records the
                        // instance in the domain.
                        acfMrpDomain.AddMRPParticipant(m_InterfaceSubmodule, m_InstanceNumber);

                        // Updated only when the ACF exists, so a match without an ACF leaves the
                        // previous domain in place.
                        m_MediaRedDomain = domain.ConfigObject;
                    } 
                }
            }

            // Refresh runs even when no domain matched.
            m_MultipleInstancePVC.RefreshAfterDomainSetting();

            // The three names come back as out values; the empty initial values above are
            // overwritten.
            MultipleMrpEventSource.Logger.GetDeviceLoggingData(((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject,
                out domainName, out deviceName, out subnetName);
            MultipleMrpEventSource.Logger.MrpDomainChanged(
                domainName,
                deviceName,
                subnetName,
                ((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject.Id.ToString(),
                ((IConfigObject) m_MediaRedDomain).ConfigObject.CoreObject.Id.ToString(),
                m_InstanceNumber.ToString());
        }

        /// <summary>
        /// Rejects an empty domain name with an error that must be corrected; any other text passes
        /// here.
        /// </summary>
        private bool SecondLevelValidationMrpDomain(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (string.IsNullOrEmpty(inputValue.ToString()))
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpDomainName;
                errorInfo.ErrorState = ErrorState.ErrorMustBeCorrected;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Current role of this instance as stored in the model.
        /// </summary>
        private object GetHandlerRedundancyRoleComboBox(PropertyAdapterBase info)
        {
            return MultipleMrpUtilities.GetMultipleRole(m_InterfaceSubmodule, m_InstanceNumber);
        }

        /// <summary>
        /// Parses the role name case-insensitively, stores it for this instance, refreshes and logs
        /// it. It then re-applies the enabled states, which also clears the ring port caches.
        /// </summary>
        private void SetHandlerRedundancyRoleComboBox(PropertyAdapterBase info, object value)
        {
            // Enum.Parse throws if the text is not a PnMrpRole name.
            PnMrpRole newRoleOfInterface = (PnMrpRole) Enum.Parse(typeof (PnMrpRole), value.ToString(), true);

            MrpInstanceHelper.SetMrpRole(newRoleOfInterface, m_InterfaceSubmodule.CoreObject, m_InstanceNumber);
            
            m_MultipleInstancePVC.RefreshAfterRedundancyRoleChanged();
            
            string domainName, deviceName, subnetName;

            MultipleMrpEventSource.Logger.GetDeviceLoggingData(((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject,
                out domainName, out deviceName, out subnetName);
            MultipleMrpEventSource.Logger.MrpRoleChanged(
                domainName,
                deviceName,
                subnetName, 
                ((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject.Id.ToString(),
                value.ToString(),
                m_InstanceNumber.ToString());

            SetEnabledStatusForMediaRedundancyUiElements();
        }
        
        /// <summary>
        /// Checks the proposed role against the domain and returns a finding code, with message
        /// parameters when one is needed. Empty means no finding.
        /// </summary>
        private MRPRedundancyRole SecondLevelValidationRedundancyRole(object inputValue, out string[] parameters)
        {
            // Unlike the set handler, this parse is case-sensitive.
            PnMrpRole newRoleOfInterface = (PnMrpRole) Enum.Parse(typeof (PnMrpRole), inputValue.ToString());
            parameters = null;

            // no validation is necessary for the none role
            if (newRoleOfInterface == PnMrpRole.None)
            {
                // Parameters stay null for every result except the size-exceeded case.
                return MRPRedundancyRole.Empty;
            }

            // No domain, or a domain without the MRP ACF, ends in Mrp_NoNetwork below.
            if (m_MediaRedDomain != null)
            {

                if (((IConfigObject) m_MediaRedDomain).AcfManager.GetAcfByName("AcfMediaRedDomain") 
                    is AcfMediaRedDomain acfMrpDomain)
                {
                    // validate over all participants the number of active mrp instances for a max of 50 devices
                    // further the existence of more than one manager is tested
                    int numOfActiveParticipants = DomainManagementUtility.GetActiveMrpInstanceNum(acfMrpDomain.Participants);
                    // With 53 active instances the limit of 50 is exceeded by 3. The message
                    // parameters become the domain name, "50" and "3".
                    if (numOfActiveParticipants > s_MrpMaximumDevices)
                    {
                        parameters = new[]
                                     {
                                         MRPDomainName,
                                         s_MrpMaximumDevices.ToString(),
                                         (numOfActiveParticipants - s_MrpMaximumDevices).ToString(),
                                     };
                        return MRPRedundancyRole.Mrp_MaxSizeExceeded;
                    }

                    // Within the size limit, the remaining findings come from counting roles among
                    // the participants.
                    return GetMrpRedundancyRoleFromAcfMrpDomainParticipants(newRoleOfInterface, acfMrpDomain);
                }
            }

            // Reached when no domain is assigned or its ACF is missing.
            return MRPRedundancyRole.Mrp_NoNetwork;
        }

        /// <summary>
        /// Applies three ordered rules to the participant role counts; the first rule that fits
        /// decides the result.
        /// </summary>
        private MRPRedundancyRole GetMrpRedundancyRoleFromAcfMrpDomainParticipants(PnMrpRole newRoleOfInterface, IAcfDomain acfMrpDomain)
        {
            int managerCount, managerAutoCount, clientCount;
            // The counts already include the proposed role for this submodule, not its stored
            // role.
            GetNumberOfRolesFromMrpDomainParticipants(newRoleOfInterface, acfMrpDomain, out managerCount, 
                out managerAutoCount, out clientCount);
            
            // A manager outside the project counts as a manager for the "no manager" rule only.
            bool manageroutsideproject = ((IConfigObject) MrpDomain).AttributeAccess.GetAnyAttribute<bool>("PnMrpManagerOutsideProject", 
                new AttributeAccessCode(),
                false);
            
            // Two participants set to Manager, with this one proposing Manager, give
            // Mrp_MoreThanOneManager.
            if ((managerCount > 1) && (newRoleOfInterface == PnMrpRole.Manager))
            {
                return MRPRedundancyRole.Mrp_MoreThanOneManager;
            }
            // One Manager together with any automatic or redundancy-extension manager is rejected
            // unless this submodule proposes Client. A Client proposal falls through to the next
            // rule.
            if ((managerCount == 1) && (managerAutoCount != 0) && (newRoleOfInterface != PnMrpRole.Client))
            {
                return MRPRedundancyRole.Mrp_ManagerAndManagerAuto;
            }
            // Clients with no manager of any kind and no outside manager give Mrp_NoManager. For
            // example, three clients and no flag produce this finding.
            if ((clientCount > 0) && (managerCount == 0) && (managerAutoCount == 0) && (!manageroutsideproject))
            {
                return MRPRedundancyRole.Mrp_NoManager;
            }
            
            return MRPRedundancyRole.Empty;
        }

        /// <summary>
        /// Collects one role per participating instance. It then counts Manager, automatic-type
        /// managers and Client; other roles are counted nowhere.
        /// </summary>
        private void GetNumberOfRolesFromMrpDomainParticipants(PnMrpRole newRoleOfInterface, IAcfDomain acfMrpDomain, 
            out int managerCount, out int managerAutoCount, out int clientCount)
        {
            IList<PnMrpRole> existingRoles = new List<PnMrpRole>();
            managerCount = 0;
            managerAutoCount = 0;
            clientCount = 0;
        
            foreach (IConfigObject instance in acfMrpDomain.Participants)
            {
                // The edited submodule contributes exactly one entry, the proposed role, whatever
                // number of its own instances belong to the domain.
                if (ReferenceEquals(instance, m_InterfaceSubmodule))
                {
                    existingRoles.Add(newRoleOfInterface);
                }
                else
                {
                    // multiple instance ifsubmodules
                    foreach (int participantInstanceNumber in MultipleMrpDataUtilities
                        .GetParticipantInstanceNumbersFromDomain(m_MediaRedDomain.CoreObject,
                            instance.ConfigObject))
                    {
                        // Every other submodule contributes the stored role of each of its
                        // instance numbers that belong to this domain.
                        existingRoles.Add(MultipleMrpUtilities.GetMultipleRole(instance.ConfigObject, participantInstanceNumber));
                    }
                }
            }
            
            // Each role is counted in at most one of the three counters.
            managerCount = existingRoles.Count(role => role.Equals(PnMrpRole.Manager));
            // ManagerRedundancyExtension counts together with ManagerAutomatic.
            managerAutoCount = existingRoles.Count(role => role.Equals(PnMrpRole.ManagerAutomatic) || role.Equals(PnMrpRole.ManagerRedundancyExtension));
            clientCount = existingRoles.Count(role => role.Equals(PnMrpRole.Client));
        }

        /// <summary>
        /// Validation bound to the role combo box. It reports problems only through errorInfo and
        /// returns true in every path.
        /// </summary>
        private bool SecondLevelValidationRedundancyRole(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The None role skips both the domain rules and the interface capability check.
            if(((PnMrpRole)inputValue) == PnMrpRole.None)
            {
                return true;
            }
            
            // validate the selected mrp role against the roles of the domain participants
            MRPRedundancyRole message = SecondLevelValidationRedundancyRole(inputValue, out var parameters);
            // A domain-level finding is written first. The capability check below may overwrite
            // the description and state when the role is not supported.
            if (message != MRPRedundancyRole.Empty)
            {
                // Only the size-exceeded case supplies parameters for formatting; the other
                // messages are used as they are.
                errorInfo.ErrorDescription = (parameters != null && parameters.Length > 0) ? string.Format(Common.Utility.GetResourceString(GetResourceStringNameRedundancyRole(message)), parameters)
                    : Common.Utility.GetResourceString(GetResourceStringNameRedundancyRole(message));
                errorInfo.ErrorState = ErrorState.ErrorMustBeCorrected;
            }

            // if multiple instances are not active
            if (!MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule, 0))
            {
                // The 0 argument is passed to AreMultipleInstancesActive just as in the other
                // calls in this class.
                return MultipleInstancesInactiveInputCheck(inputValue, errorInfo);
            }

            // if multiple instances are active
            return MultipleInstancesActiveInputCheck(inputValue, errorInfo);
        }

        /// <summary>
        /// Accepts the role if the interface's supported multiple roles list contains it. If the
        /// list is missing or lacks the role, a not-supported error is recorded. Returns true
        /// either way.
        /// </summary>
        private bool MultipleInstancesActiveInputCheck(object inputValue, IErrorInfo errorInfo)
        {
            // in case of multiple instances, the submodule should support that role
            AttributeAccessCode result = new AttributeAccessCode();
            // The result code reports whether the composite attribute exists; on failure the list
            // is null and is not touched.
            var ifRolesList = ((IConfigObject) m_InterfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                "Xdd:PnMrpSupportedMultipleRole/Enumerated",
                result,
                null);

            if (result.IsOkay) // only if element MrpSupportedMultipleRole existed in xdd
            {
                // Each child holds a role name, parsed case-insensitively.
                foreach (ICompositeAttribute ifRoles in ifRolesList.Children)
                {
                    PnMrpRole role = (PnMrpRole) Enum.Parse(typeof (PnMrpRole), ifRoles.Value, true);
                    if ((PnMrpRole) inputValue == role)
                    {
                        return true;
                    }
                }
            }

            // Reached when the attribute is missing or no entry equals the input role.
            SetSecondLevelValidationRedundancyRoleInputError(inputValue, errorInfo);

            // Acceptance is signalled by errorInfo, not by the return value.
            return true;
        }

        /// <summary>
        /// Capability check used when multiple instances are not active. It uses the interface's
        /// single-instance role list and returns true in every path.
        /// </summary>
        private bool MultipleInstancesInactiveInputCheck(object inputValue, IErrorInfo errorInfo)
        {
            // Filled in by the attribute read with the outcome of the access.
            AttributeAccessCode result = new AttributeAccessCode();
            var ifRolesList = ((IConfigObject) m_InterfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                "Xdd:PnMrpRole/Enumerated",
                result,
                null);

            // Without the role list every non-None role is reported as unsupported.
            if (result.IsOkay) // only if element MrpRoles existed in xdd
            {
                // Manager gets an extra rule: it is accepted only if listed and the list does not
                // also offer ManagerAutomatic.
                bool inputIsManager = ((PnMrpRole) inputValue == PnMrpRole.Manager);
                bool ifHasManager = false;
                bool ifHasManagerAuto = false;
            
                // For a non-Manager input the loop returns on the first match, so later entries
                // are not examined.
                foreach (ICompositeAttribute ifRoles in ifRolesList.Children)
                {
                    PnMrpRole role = (PnMrpRole) Enum.Parse(typeof (PnMrpRole), ifRoles.Value, true);
                    if ((PnMrpRole) inputValue == role)
                    {
                        // For Manager the loop keeps going to learn whether ManagerAutomatic is
                        // also listed.
                        if (inputIsManager)
                        {
                            ifHasManager = true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    // Recorded for any input role; it only matters when the input is Manager.
                    if (role == PnMrpRole.ManagerAutomatic){
                        ifHasManagerAuto = true;
                    }
                }
                
                // With the list {Client, Manager, ManagerAutomatic}, a Manager input sets both
                // flags and ends in the not-supported error.
                if (ifHasManager && !ifHasManagerAuto)
                {
                    return true;
                }
            }
            
            // Also reached when the input role is not in the list at all.
            SetSecondLevelValidationRedundancyRoleInputError(inputValue, errorInfo);
            return true;
        }

        /// <summary>
        /// Message parameters are the role name, this instance number and the submodule name, in
        /// that order.
        /// </summary>
        private void SetSecondLevelValidationRedundancyRoleInputError(object inputValue, IErrorInfo errorInfo)
        {
            errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_Mrp_MultipleMrpRole_Is_Not_Supported,
                ((PnMrpRole) inputValue).ToString(),
                m_InstanceNumber.ToString(),
                AttributeUtilities.GetName((IConfigObject) m_InterfaceSubmodule));
            errorInfo.ErrorState = ErrorState.ErrorMustBeCorrected;
        }
        
        /// <summary>
        /// Validates the first ring port using the cached name, not the incoming value.
        /// </summary>
        private bool SecondLevelValidationRingPort1(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return SecondLevelValidationRingPort(errorInfo, m_RingPort1);
        }

        /// <summary>
        /// Validates the second ring port using the cached name, not the incoming value.
        /// </summary>
        private bool SecondLevelValidationRingPort2(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return SecondLevelValidationRingPort(errorInfo, m_RingPort2);
        }
        
        /// <summary>
        /// Only with multiple instances active, reports an error if the port named ringPort is
        /// among the first two ports of another instance. Returns true in every path.
        /// </summary>
        private bool SecondLevelValidationRingPort(IErrorInfo errorInfo, string ringPort)
        {
            if (MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule, 0))
            {
                // 0 stands for "no port of the submodule has this name", for example an empty
                // selection, and skips the check.
                int coreId = GetCoreIdByRingPort(ringPort);
                if (coreId == 0)
                {
                    return true;
                }

                // All domain instances of the submodule, including those reached only by
                // reference.
                ICoreObject[] instancesofif = m_InterfaceSubmodule.CoreObject
                    .GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances).ToArray();
                
                // Assumes instance numbers run from 1 to the count of linked instances. With three
                // instances and this being instance 2, instances 1 and 3 are checked.
                foreach (int instanceNumber in Enumerable.Range(1, instancesofif.Length))
                {
                    if (instanceNumber == m_InstanceNumber)
                    {
                        continue;
                    }
                    // Finds the instance whose PnInstanceNumber attribute equals the number and
                    // takes its linked ports. If no instance carries that number, the result is
                    // null.
                    ICoreObjectCollection linkedPorts =
                        instancesofif.FirstOrDefault(instance => AttributeUtilities.GetAttribute<int>(instance,
                                "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData",
                                "PnInstanceNumber") == instanceNumber)
                            ?.GetLinkedObjects(DomainInstanceData.DomainInstanceToPorts,
                                GetLinkedObjectsFlags.OmitAllReferencedObjects);
                    // Only the first two linked ports are compared, by the hash of their core id,
                    // matching how GetCoreIdByRingPort identifies the port.
                    if (linkedPorts != null && linkedPorts.Count >= 2

                        && (coreId == linkedPorts[0].Id.GetHashCode()
                            || coreId == linkedPorts[1].Id.GetHashCode()))
                    {
                        errorInfo.ErrorDescription =
                            Common.Utility.GetResourceString("Msg_Mrp_Ring_Port_Used_In_Multiple_Instances");
                        errorInfo.ErrorState = ErrorState.ErrorMustBeCorrected;

                        // Stops at the first conflict; the error is already recorded.
                        return true;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up a port of the submodule by its name without the device part and returns the
        /// hash of its core id. If several ports match, the last one wins.
        /// </summary>
        private int GetCoreIdByRingPort(string ringPort)
        {
            int returnInt = 0;
            foreach (IConfigBase port in NavigationUtilities.GetPortModules((IConfigObject) m_InterfaceSubmodule))
            {
                if (PortUtility.GetPortNameWithoutDeviceName(port) == ringPort)
                {
                    // Same identity as used for the linked ports in SecondLevelValidationRingPort.
                    returnInt = port.CoreObject.Id.GetHashCode();
                }
            }
            return returnInt;
        }

        /// <summary>
        /// Maps a finding code to its resource key; Empty and unknown codes give an empty key.
        /// </summary>
        private string GetResourceStringNameRedundancyRole(MRPRedundancyRole mrpRedundancyRole)
        {
            switch (mrpRedundancyRole)
            {
                case MRPRedundancyRole.Mrp_NoNetwork:
                    return "Msg_Mrp_NoNetwork";
                case MRPRedundancyRole.Mrp_MaxSizeExceeded:
                    return "Msg_Mrp_MaxSizeExceeded";
                case MRPRedundancyRole.Mrp_MoreThanOneManager:
                    return "Msg_Mrp_MoreThanOneManager";
                case MRPRedundancyRole.Mrp_ManagerAndManagerAuto:
                    return "Msg_Mrp_ManagerAndManagerAuto";
                case MRPRedundancyRole.Mrp_NoManager:
                    return "Msg_Mrp_NoManager";
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Result codes of the domain-level role check. Empty means the role passed.
        /// </summary>
        internal enum MRPRedundancyRole : byte
        {
            Empty,
            Mrp_NoNetwork,
            Mrp_MaxSizeExceeded,
            Mrp_MoreThanOneManager,
            Mrp_ManagerAndManagerAuto,
            Mrp_NoManager,
        };

        /// <summary>
        /// Returns the cached first ring port, or reads the instance's selected ports and caches
        /// the first one. An empty string is cached when nothing is selected.
        /// </summary>
        private object GetHandlerRingPort1ComboBox(PropertyAdapterBase info)
        {
            if (m_RingPort1 != null)
            {
                return m_RingPort1;
            }

            // Each call returns the current selection for this instance; the cache avoids
            // repeating it on every refresh.
            var selectedRingPorts = m_MultipleMrpInterfaceSubmoduleHandler.GetSelectedPortsOfInstanceAsString(m_InstanceNumber, true);
            if (selectedRingPorts.Count == 0) // not selected
            {
                m_RingPort1 = string.Empty;
                return string.Empty;
            }
            // A null entry is shown as empty.
            if (selectedRingPorts[0] is null) // should not be null
            {
                m_RingPort1 = string.Empty;
                return string.Empty;
            }

            m_RingPort1 = selectedRingPorts[0];
            return selectedRingPorts[0];
        }

        /// <summary>
        /// Passes the value currently shown in the control as the old port and the new value as the
        /// new port. The model can then move the ring port assignment before the cache is updated.
        /// </summary>
        private void SetHandlerRingPort1ComboBox(PropertyAdapterBase info, object value)
        {
            string newRingPort = (string)value;
            // The control value is read before m_RingPort1 is changed, so it still holds the
            // previous port.
            MultipleMrpUtilities.SetRingPortOfInstance(m_InterfaceSubmodule, (string) m_MultipleInstancePVC.GetControlValue(m_IdRingPort1ComboBox), newRingPort, m_InstanceNumber);
            m_RingPort1 = newRingPort;
            m_MultipleInstancePVC.RefreshAfterRingPortChanged();
        }

        /// <summary>
        /// Same as the first ring port getter, but uses the second selected port. With zero or one
        /// selected port the box shows empty.
        /// </summary>
        private object GetHandlerRingPort2ComboBox(PropertyAdapterBase info)
        {
            if (m_RingPort2 != null)
            {
                return m_RingPort2;
            }

            var selectedRingPorts = m_MultipleMrpInterfaceSubmoduleHandler.GetSelectedPortsOfInstanceAsString(m_InstanceNumber, true);
            // A single selected port counts as port 1 only, so port 2 stays empty.
            if ((selectedRingPorts.Count == 0) || (selectedRingPorts.Count == 1)) // not selected
            {
                m_RingPort2 = string.Empty;
                return string.Empty;
            }
            if (selectedRingPorts[1] is null) // should not be null
            {
                m_RingPort2 = string.Empty;
                return string.Empty;
            }        

            m_RingPort2 = selectedRingPorts[1];
            return selectedRingPorts[1];
        }

        /// <summary>
        /// Same as the first ring port setter, for the second box.
        /// </summary>
        private void SetHandlerRingPort2ComboBox(PropertyAdapterBase info, object value)
        {
            string newRingPort = (string) value;
            MultipleMrpUtilities.SetRingPortOfInstance(m_InterfaceSubmodule, (string) m_MultipleInstancePVC.GetControlValue(m_IdRingPort2ComboBox), newRingPort, m_InstanceNumber);
            m_RingPort2 = newRingPort;
            m_MultipleInstancePVC.RefreshAfterRingPortChanged();
        }

        /// <summary>
        /// Diagnostics interrupt setting stored per instance through the MRP instance helper.
        /// </summary>
        private object GetHandlerDiagnosticsCheckBox(PropertyAdapterBase info)
        {
            return MrpInstanceHelper.GetMrpDiagnosis(m_InterfaceSubmodule.CoreObject, m_InstanceNumber);
        }

        /// <summary>
        /// Stores the checkbox value for this instance and logs it; no refresh of other controls is
        /// triggered here.
        /// </summary>
        private void SetHandlerDiagnosticsCheckBox(PropertyAdapterBase info, object value)
        {
            MrpInstanceHelper.SetMrpDiagnosis(m_InterfaceSubmodule.CoreObject, m_InstanceNumber, (bool)value);
            string domainName, deviceName, subnetName;
			MultipleMrpEventSource.Logger.GetDeviceLoggingData(((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject,
				out domainName, out deviceName, out subnetName);
			MultipleMrpEventSource.Logger.MrpInstanceDiagnosticsInterruptsChanged(
				domainName,
				deviceName,
				subnetName,
                ((IConfigObject) m_InterfaceSubmodule).ConfigObject.CoreObject.Id.ToString(),
				value.ToString(),
                m_InstanceNumber.ToString());
        }

        /// <summary>
        /// Offers every media redundancy domain of the subnet by name, with the name used as both
        /// text and value. Without node or subnet the previous list stays as it is.
        /// </summary>
        private void InitilizeMrpDomainNames()
        {
            string mediaRedDomainName = string.Empty;
            List<NamedValue> collectionOfValuesMediaRedDomains = new List<NamedValue>();
            // Same navigation as in SetHandlerMRPDomainComboBox, so the list and the setter see
            // the same domains.
            var node = NavigationUtilities.GetNode(m_InterfaceSubmodule, 3);
            if (node == null)
            {
                return;
            }
            var subNet = NavigationUtilities.GetSubnet((IConfigObject) ((IConfigObject) node).ConfigObject);
            if(subNet == null)
            {
                return;
            }
            // Domains of every type are read; only the media redundancy ones are listed.
            var subnetDomains = ((IConfigObject) subNet).LinkAccess.GetObjectCollection((int)SubnetData.Domains);

            foreach (IConfigObject domain in subnetDomains)
            {
                var domainType = domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType",
                    new AttributeAccessCode(), (byte) 0);
                mediaRedDomainName = AttributeUtilities.GetName(domain);
                
                // A domain without PnDomainType reads as 0 and is not listed.
                if (domainType == (byte) PnDomainType.MediaRedudancyDomain)
                {
                    collectionOfValuesMediaRedDomains.Add(new NamedValue(mediaRedDomainName, mediaRedDomainName));
                }
            }

            // An empty list is still applied when the subnet has no media redundancy domains.
            m_MultipleInstancePVC.SetComboboxNamedValue(m_IdMRPDomainComboBox, collectionOfValuesMediaRedDomains);
        }

        /// <summary>
        /// Builds the role list. Instances above 1, or any instance while multiple instances are
        /// active, get the per-instance role list; otherwise the single-instance list is used.
        /// </summary>
        private void InitilizeMRPRoles()
        {
            List<NamedValue> collectionOfValuesMRPRedundancyRole = new List<NamedValue>();

            Dictionary<PnMrpRole, string> localizedValueLists;

            // Instance 1 without multiple instances active uses the single-instance list.
            if (m_InstanceNumber > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule, 0))
            {
                localizedValueLists = MultipleMrpUtilities.GetVisibleMrpMultipleRoles(m_InterfaceSubmodule, m_InstanceNumber);
            }
            else
            {
                localizedValueLists = MultipleMrpUtilities.GetVisibleMrpRoles(m_InterfaceSubmodule);
            }
            
            foreach (var localizedValue in localizedValueLists)
            {
                // Each entry shows the localized text and carries the PnMrpRole as its value.
                collectionOfValuesMRPRedundancyRole.Add(new NamedValue((MultiLanguageString) localizedValue.Value, localizedValue.Key));
            }

            m_MultipleInstancePVC.SetComboboxNamedValue(m_IdRedundancyRoleComboBox, collectionOfValuesMRPRedundancyRole);
        }

        /// <summary>
        /// Fills both ring port boxes with the same port names, without the device name. These
        /// names match what GetCoreIdByRingPort compares against.
        /// </summary>
        private void InitilizeRingPortCombobox()
        {
            List<NamedValue> collectionOfValuesRingPort1 = new List<NamedValue>();
            List<NamedValue> collectionOfValuesRingPort2 = new List<NamedValue>();

            // Separate lists are built so each combo box gets its own collection.
            foreach (IConfigBase port in NavigationUtilities.GetPortModules((IConfigObject) m_InterfaceSubmodule)) // interfacesubmodule
            {
                string portNameWithoutDeviceName = PortUtility.GetPortNameWithoutDeviceName(((IConfigObject) port).ConfigObject);
                collectionOfValuesRingPort1.Add(new NamedValue(portNameWithoutDeviceName, portNameWithoutDeviceName));
                collectionOfValuesRingPort2.Add(new NamedValue(portNameWithoutDeviceName, portNameWithoutDeviceName));
            }

            // Both boxes may offer the same port; conflicts are only caught by validation.
            m_MultipleInstancePVC.SetComboboxNamedValue(m_IdRingPort1ComboBox, collectionOfValuesRingPort1);
            m_MultipleInstancePVC.SetComboboxNamedValue(m_IdRingPort2ComboBox, collectionOfValuesRingPort2);
        }

        /// <summary>
        /// Enables the domain, role and ring port boxes only when a domain is assigned, then forces
        /// every dependent control to re-read its value.
        /// </summary>
        internal void SetEnabledStatusForMediaRedundancyUiElements()
        {
            // Single condition used for all the domain-dependent controls.
            bool enabled = (m_MediaRedDomain != null);

            m_MultipleInstancePVC.SetEnabledStatusRingPortComboBoxes(m_IdRingPort1ComboBox, m_IdRingPort2ComboBox, m_IdRedundancyRoleComboBox, enabled);
            m_MultipleInstancePVC.SetEnabledStatusRedundancyRoleComboBox(m_IdRedundancyRoleComboBox, enabled);
            m_MultipleInstancePVC.SetEnabledStatusMrpDomainComboBox(m_IdMRPDomainComboBox, enabled);

            // Clearing the caches makes the following ring port refreshes read from the model.
            m_RingPort1 = null;
            m_RingPort2 = null;

            // The diagnostics state also depends on the domain and the role.
            SetEnabledStatusActivateDiagnosticsCheckBox();

            RefreshControl(m_IdMRPDomainComboBox);
            RefreshControl(m_IdRingPort1ComboBox);
            RefreshControl(m_IdRingPort2ComboBox);
            RefreshControl(m_IdRedundancyRoleComboBox);
        }

        /// <summary>
        /// The owning view decides the enabled state from the role box, the instance number and
        /// whether a domain is assigned. The checkbox is then redrawn.
        /// </summary>
        private void SetEnabledStatusActivateDiagnosticsCheckBox()
        {
            m_MultipleInstancePVC.SetEnabledStatusActivateDiagnosticsCheckBox(m_IdActivateDiagnosticsCheckBox, 
                m_IdRedundancyRoleComboBox,
                m_InstanceNumber, 
                (m_MediaRedDomain != null));

            RefreshControl(m_IdActivateDiagnosticsCheckBox);
        }

        /// <summary>
        /// Resets this instance's role to None. Multi-instance cases go through the per-instance
        /// setter, while instance 1 without multiple instances writes the submodule's PnMrpRole
        /// attribute directly.
        /// </summary>
        internal void SetRedundancyRoleAfterAlternativeRedundancy()
        {
            // Same condition as InitilizeMRPRoles uses to pick the per-instance role list.
            if (m_InstanceNumber > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule, 0))
            {
                // Returns here so the single-instance attribute is left untouched.
                MultipleMrpUtilities.SetMultipleMRPRole(m_InterfaceSubmodule, m_InstanceNumber, PnMrpRole.None);
                return;
            }
            
            ((IConfigObject) m_InterfaceSubmodule).AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", 
                (uint)PnMrpRole.None);
        }

        /// <summary>
        /// Supplies the undo text for changes made through this instance's controls. Controls
        /// without a heading entry keep the "default" strings.
        /// </summary>
        private void MultipleMediaRedundancyDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // These defaults are returned when there is no command or no matching heading.
            simpleDescription = "default";
            detailedDescription = "default";
            tooltipText = "default";

            // Without a command there is nothing to describe.
            if (command == null)
            {
                return;
            }

            // Slot 0 is filled with the localized heading of the changed control before the undo
            // text is built.
            object[] parameters =
            {
                null,
                new MultiLanguageString("Undo_Port", typeof (PNFunctions)),
                AttributeUtilities.GetName((IConfigObject) m_InterfaceSubmodule),
            };

            // The property name is the control id, which keys the heading lookup.
            if (!string.IsNullOrEmpty(propertyAdapter.PropertyName))
            {
                Dictionary<string, string> headingIds = GetHeadingResourceId();
                // Unknown ids, such as the diagnostics checkbox id, leave headingId null and keep
                // the defaults.
                headingIds.TryGetValue(propertyAdapter.PropertyName, out string headingId);

                if (!string.IsNullOrEmpty(headingId))
                {
                    SetMultipleMediaRedundancyDescriptions(
                        headingId, out simpleDescription, out detailedDescription, out tooltipText, parameters);
                }               
            }
        }

        /// <summary>
        /// Maps each instance-specific control id to the resource key of its heading.
        /// </summary>
        private Dictionary<string, string> GetHeadingResourceId()
        {
            return new Dictionary<string, string>
            {
                { m_IdMRPInstanceTextBox, "Heading_MrpInstance" },
                { m_IdMRPDomainComboBox, "Heading_MrpDomain" },
                { m_IdRedundancyRoleComboBox, "Heading_RedundancyRole" },
                { m_IdRingPort1ComboBox, "Heading_RingPort1Name" },
                { m_IdRingPort2ComboBox, "Heading_RingPort2Name" },
                { m_IdMrpSettingsButton, "Heading_MrpDomainSettings" }
            };
        }

        /// <summary>
        /// Writes the heading into param[0], so the "Undo_Modify" text is formatted with heading,
        /// port text and submodule name.
        /// </summary>
        private static void SetMultipleMediaRedundancyDescriptions(string headingId, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText, object[] param)
        {
            // param is changed in place, so the caller's array ends up holding the heading.
            param[0] = Common.Utility.GetResourceString(headingId);
            simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }
    }
}
