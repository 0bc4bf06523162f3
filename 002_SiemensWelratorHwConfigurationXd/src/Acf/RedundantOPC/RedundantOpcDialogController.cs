using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.ObjectFrame.Meta;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using IPAddress = System.Net.IPAddress;
using CipherMode = Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate.CipherMode;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>
    /// Provides the redundant OPC settings configuration of an OPC server in a PC or HMI station.
    /// Certificate creation will be invoked based on the below conditions
    /// 1. If enable redundancy checkbox is enabled.
    /// 2. On changing the IP address of the redundancy group.
    /// 3. On pressing the update button.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.HwConfiguration.Basics.Basics.Actions.PropertyViewControllerBase" />
    /// <seealso cref="System.IDisposable" />
    public class RedundantOpcDialogController : PropertyViewControllerBase, IDisposable
    {
        #region [dialog parameters]
        private const string c_DialogId = "RedundantOpc_Configuration";
        private const string c_AnchorId = "RedundantOpc";
        private const string c_RedundantOpcAnchorId = "S7CoreMenu.RedundantOpc";
        private const string c_PvcAccName = "RedundantOpcAcc";
        private const string c_PvcSectionName = "sec_RedundantOpc";

        private const string c_DisplayCertificateTargetId = "RedundantOpcDisplayCertificateTarget";
        private const string c_RedundancyGroupGridTargetId = "IPAddressRedundancyGroupGrid";
        private const string c_EnableRedundancyCheckBox = "EnableRedundancyCheckBox";
        private const string c_RedundantPartnerComboBox = "RedundantPartnerComboBox";
        private const string c_IPAddressTextBox = "IPAddressTextBox";
        private const string c_RedundancyPortTextBox = "RedundancyPortTextBox";
        private const string c_ServertoServerPortTextBox = "ServertoServerPortTextBox";
        private const string c_ServertoServerInterfaceComboBox = "ServertoServerInterfaceComboBox";
        private const string c_DisplayButton = "DisplayButton";
        private const string c_UpdateButton = "UpdateButton";
        private const string c_CopySettingsToRedundancyPartnersButton = "CopySettingsToRedundancyPartnersButton";

        private const string t_EnableRedundancy_CheckBox = "PcOpcS7UaRedundancy";  // Checkbox: enable/disable redundant OPC
        private const string t_RedundantPartner_ComboBox = "PcOpcUaRedundantPartner";  // Combo box: Redundancy partner
        private const string t_IPAddress_TextBox = "PcOpcUaRedundancyGroupIp";  // TextBox: IP address of remote partner, as used by remote OPC partners to connect locally
        private const string t_RedundancyPort_TextBox = "PcOpcUaRedundancyPort"; // Redundancy port
        private const string t_ServertoServerPort_TextBox = "PcOpcUaServertoServerPort"; // Server to Server port
        private const string t_Display_Button = "PcOpcUaDisplayButton";  //Display Button
        private const string t_Update_Button = "PcOpcUaUpdateButton";  //Update Button
        private const string t_Certificate = "PcOpcUaCertificate";  //Certificate
        private const string t_PemCertificate = "PcOpcUaPemCertificate";  //PemCertificate
        private const string t_PcOpcUaGuid = "PcOpcS7UaGuid";  //Uniquely identify redundant OPC S7 / UA group
        private const string t_PcOpcUaCountOfOpcServerInGroup = "PcOpcUaCountOfOpcServerInGroup";  //Max redundant OPC S7 / UA servers to be handled in group
        private const string t_ServertoServerInterfaceIp = "PcOpcUaRedundancyServerToServerInterfaceIp";
        private const string t_ServertoServerInterface = "PcOpcUaRedundancyServerToServerInterface";
        private const string t_CopySettingsToRedundancyPartners_Button = "PcOpcUaCopySettingsToRedundancyPartnersButton";
        private const string t_TagSettingsPcOpc = "PcOpcTagSettingData";
        #endregion

        #region [instance variables]
        private ThinPropertyAdapter m_PropertyAdapterEnableRedundancyCheckBox;
        private ThinPropertyAdapter m_PropertyAdapterRedundantPartnerComboBox;
        private ThinPropertyAdapter m_PropertyAdapterIPAddressTextBox;
        private ThinPropertyAdapter m_PropertyAdapterRedundancyPortTextBox;
        private ThinPropertyAdapter m_PropertyAdapterServertoServerPortTextBox;
        private ThinPropertyAdapter m_PropertyAdapterServertoServerInterfaceComboBox;
        private ThinPropertyAdapter m_PropertyAdapterDisplayButton;
        private ThinPropertyAdapter m_PropertyAdapterUpdateButton;
        private ThinPropertyAdapter m_PropertyAdapterCopySettingsToRedundancyPartnersButton;

        // column headers
        private MultiLanguageString m_ColumnHeaderRemote;
        private MultiLanguageString m_ColumnHeaderInterface;
        private MultiLanguageString m_ColumnHeaderIPAddress;

        private const string c_SDeviceItem = "DeviceItems";
        private const string c_SPcStationDevice = "PC";
        private const string c_SHmiStationDevice = "HMI";
        private const string c_UaDefStringSiemens = ":Siemens.Automation.SimaticNET.S7:";
        private const string c_Subject = "OPC.SimaticNET.S7.Red";
        private const int c_NodeTypeInterface = 3;

        private readonly System.Net.IPAddress baseIpAddress = new System.Net.IPAddress(0x0100A8C0); // 192.168.0.1 = C0.A8.00.01
        private IConfigBase m_ConfigObject;
        private Grid m_Grid;
        private GridViewData m_ViewData;
        private bool m_FlagEnableRedundancy = false;
        private IList<string> m_RemoteStationName = new List<string>();
        private IList<string> m_RemoteInterfaceName = new List<string>();
        private IList<string> m_RemoteInterfaceIP = new List<string>();
        private string m_NextFreeIPAddress;
        private GridRowItem m_Item;
        private bool m_IsIPAddressTextBoxValidationRequired = true;
        private bool m_IsJoiningRedundancyGroup;
        private IX509CertificateHandler m_OpenSslManager;
        private ushort m_CertificateLifetimeInYears = 15;
        #endregion

        #region [properties]
        private string PvcNodeText
        {
            get { return RedundantOpcResource.RedOpc_PvcSectionName; }
        }

        private IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {              
                return ConfigObject.HwcnBasicsFacade;
            }
        }

        private IX509CertificateHandler OpenSslManager
        {
            get
            {
                if (m_OpenSslManager == null)
                {
                    if (HwcnBasicsFacade == null)
                    {
                        return null;
                    }
                    m_OpenSslManager = HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.X509CertificateManager") as IX509CertificateHandler;
                }
                return m_OpenSslManager;
            }
        }

        /// <summary>
        /// Flag whether the IP address text box value has to be validated against other redundancy groups and interfaces.
        /// </summary>
        public bool IsIPAddressTextBoxValidationRequired
        {
            get
            {
                return m_IsIPAddressTextBoxValidationRequired;
            }
            set
            {
                m_IsIPAddressTextBoxValidationRequired = value;
            }
        }

        /// <summary>
        /// Gets the maximum count of OPC servers in a redundancy group.
        /// </summary>
        /// <value>
        /// The maximum count of OPC servers in a redundancy group.
        /// </value>
        public int PcOpcUaMaxCountOfOpcServerInGroup
        {
            get
            {
                return m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_PcOpcUaCountOfOpcServerInGroup, new AttributeAccessCode(), 1);
            }
        }


        #endregion

        #region [initialization]
        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantOpcDialogController" /> class.
        /// </summary>
        /// <param name="configObject">The configuration object to be handled.</param>
        /// <param name="workingContextProvider">The working context provider.</param>
        public RedundantOpcDialogController(IConfigBase configObject, IServiceProvider workingContextProvider)
            : base(configObject)
        {
            base.DialogId = c_DialogId;  // for localization

            var treeAnchors = new List<string>() { c_AnchorId };
            base.TreeAnchors = treeAnchors;
            m_ConfigObject = configObject;
            // IPAdress
            m_NextFreeIPAddress = GetFreeIP();

            InitializeColumnHeaders();
        }
        #endregion

        #region static functions
        /// <summary>
        /// called from other resolver or expressions to perform an action
        /// </summary>
        /// <param name="attributeName">the attribute name to search the expressions for it</param>
        /// <param name="sectionId">the section id which need to navigate to</param>
        /// <param name="controlId">the control id which need to focus</param>
        /// <returns>true - success false - otherwise</returns>
        public static bool FindGotoInformation(string attributeName, out string sectionId, out string controlId)
        {
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }
            if (attributeName == c_DialogId)
            {
                sectionId = c_RedundantOpcAnchorId;
                controlId = "";
                return true;
            }
            sectionId = "";
            controlId = "";

            // not found
            return false;
        }
        #endregion

        #region propertyViewController overrided functions
        /// <summary>
        /// Gets the grid data for printing.
        /// </summary>
        /// <param name="remoteStationNameList">the remote station name of the grid.</param>
        /// <param name="remoteInterfaceNameList">the remote interface name of the grid.</param>
        /// <param name="remoteInterfaceIpList">the remote interface IP Address of the grid.</param>
        public void GetGridDataForPrinting(out IList<string> remoteStationNameList, out IList<string> remoteInterfaceNameList, out IList<string> remoteInterfaceIpList)
        {

            PopulateDataForGrid();
            RefreshGrid();

            remoteStationNameList = m_RemoteStationName;
            remoteInterfaceNameList = m_RemoteInterfaceName;
            remoteInterfaceIpList = m_RemoteInterfaceIP;
        }

        /// <summary>
        /// fills the node info based on the parent node info. In the bases class name and section name are same.
        /// </summary>
        /// <param name="anchorId">The anchor identifier.</param>
        /// <param name="parentNodeId">The parent node unique identifier.</param>
        /// <param name="parentNodeText">The parent node text.</param>
        /// <param name="parentNodeAccName">The parent node accessibility name.</param>
        /// <returns></returns>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            IRequestedNodeInfo nodeInfo = null;

            if (anchorId == c_AnchorId)
            {
                nodeInfo = new RequestedNodeInfo(PvcNodeText, c_PvcAccName, c_PvcSectionName);
            }

            // Done.
            return nodeInfo;
        }

        /// <summary>
        /// Gets the Callback for controls defined in XML.
        /// </summary>
        /// <returns></returns>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            return new Dictionary<string, object>()
            {
                { RedundantOpcDialogController.c_DisplayCertificateTargetId, this }  // "RedundantOpcDisplayCertificateTarget"
                , { RedundantOpcDialogController.c_RedundancyGroupGridTargetId, this }  // "IPAddressRedundancyGroupGrid"
            };
        }

        /// <summary>
        /// Called when [request property page content]. It creates the property adapters of the selected config Object
        /// </summary>
        /// <param name="requestingTreeEntry"></param>
        /// <param name="propertyContainer"></param>
        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            // Do always call base implementation!
            base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);

            CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);

            PopulateRedundantPartnerCombobox(); //populates IpAddress Dropdown
            PopulateServertoServerInterfaceCombobox();
            PopulateDataForGrid(); //populate Redundancy group grid
        }

        /// <summary>
        /// Creates the property adapters.
        /// </summary>
        /// <param name="propertyContainer">The property container.</param>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // Wait for container - can happen on opening editor or selecting toggle button.
            if (propertyContainer == null)
            {
                return;
            }

            #region [property adapters]
            // Create adapters only ONCE!
            if (m_PropertyAdapterEnableRedundancyCheckBox == null)
            {
                m_PropertyAdapterEnableRedundancyCheckBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_EnableRedundancyCheckBox,  // Bool
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderEnableRedundancyCheckboxCallback,
                    GetHandler = GetHandlerEnableRedundancy,
                    SetHandler = SetHandlerEnableRedundancy,
                };
            }
            PropertyAdapterBase temPropertyAdapter = null;
            temPropertyAdapter = m_PropertyAdapterEnableRedundancyCheckBox;
            if (m_PropertyAdapterEnableRedundancyCheckBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_EnableRedundancy_CheckBox, temPropertyAdapter);
            }

            if (m_PropertyAdapterRedundantPartnerComboBox == null)
            {
                m_PropertyAdapterRedundantPartnerComboBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_RedundantPartnerComboBox,  // Combobox
                    PropertyType = typeof(object),
                    DescriptionProvider = DescriptionProviderRedundantPartnerComboBoxCallback,
                    GetHandler = GetHandlerRedundantPartner,
                    SetHandler = SetHandlerRedundantPartner,
                };
            }
            temPropertyAdapter = m_PropertyAdapterRedundantPartnerComboBox;
            if (m_PropertyAdapterRedundantPartnerComboBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_RedundantPartner_ComboBox, temPropertyAdapter);
            }

            if (m_PropertyAdapterIPAddressTextBox == null)
            {
                m_PropertyAdapterIPAddressTextBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_IPAddressTextBox,  // TextBox
                    PropertyType = typeof(string),
                    DescriptionProvider = DescriptionProviderIPAddressTextBoxCallback,
                    GetHandler = GetHandlerIPAddress,
                    SetHandler = SetHandlerIPAddress,
                };
            }
            m_PropertyAdapterIPAddressTextBox.PropertyValidationValidateValue = SecondLevelIPAddressTextBoxValidation;
            temPropertyAdapter = m_PropertyAdapterIPAddressTextBox;
            if (m_PropertyAdapterIPAddressTextBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_IPAddress_TextBox, temPropertyAdapter);
            }

            if (m_PropertyAdapterRedundancyPortTextBox == null)
            {
                m_PropertyAdapterRedundancyPortTextBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_RedundancyPortTextBox,  // TextBox
                    PropertyType = typeof(int),
                    DescriptionProvider = DescriptionProviderRedundancyPortTextBoxCallback,
                    GetHandler = GetHandlerRedundancyPort,
                    SetHandler = SetHandlerRedundancyPort
                };
            }
            m_PropertyAdapterRedundancyPortTextBox.PropertyValidationValidateValue = SecondLevelRedundancyPortValidation;
            temPropertyAdapter = m_PropertyAdapterRedundancyPortTextBox;
            if (m_PropertyAdapterRedundancyPortTextBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_RedundancyPort_TextBox, temPropertyAdapter);
            }

            if (m_PropertyAdapterServertoServerPortTextBox == null)
            {
                m_PropertyAdapterServertoServerPortTextBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_ServertoServerPortTextBox,  // TextBox
                    PropertyType = typeof(int),
                    DescriptionProvider = DescriptionProviderServertoServerPortTextBoxCallback,
                    GetHandler = GetHandlerServertoServerPort,
                    SetHandler = SetHandlerServertoServerPort
                };
            }
            m_PropertyAdapterServertoServerPortTextBox.PropertyValidationValidateValue = SecondLevelServertoServerPortValidation;
            temPropertyAdapter = m_PropertyAdapterServertoServerPortTextBox;
            if (m_PropertyAdapterServertoServerPortTextBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_ServertoServerPort_TextBox, temPropertyAdapter);
            }

            if (m_PropertyAdapterServertoServerInterfaceComboBox == null)
            {
                m_PropertyAdapterServertoServerInterfaceComboBox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_ServertoServerInterfaceComboBox,  // Combobox
                    PropertyType = typeof(object),
                    DescriptionProvider = DescriptionProviderServertoServerInterfaceComboBoxCallback,
                    GetHandler = GetHandlerServertoServerInterface,
                    SetHandler = SetHandlerServertoServerInterface,
                    TypeConverter = new ServertoServerInterfaceTypeConverter()
                };
            }
            m_PropertyAdapterServertoServerInterfaceComboBox.PropertyValidationValidateValue = SecondLevelServertoServerInterfaceValidation;
            temPropertyAdapter = m_PropertyAdapterServertoServerInterfaceComboBox;
            if (m_PropertyAdapterServertoServerInterfaceComboBox != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_ServertoServerInterfaceIp, temPropertyAdapter);
            }

            if (m_PropertyAdapterDisplayButton == null)
            {
                m_PropertyAdapterDisplayButton = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_DisplayButton,  // Button
                    PropertyType = typeof(object),
                    DescriptionProvider = DescriptionProviderDisplayButtonCallback,
                    GetHandler = null,
                    SetHandler = null,
                };
            }
            temPropertyAdapter = m_PropertyAdapterDisplayButton;
            if (m_PropertyAdapterDisplayButton != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_Display_Button, temPropertyAdapter);
            }

            if (m_PropertyAdapterUpdateButton == null)
            {
                m_PropertyAdapterUpdateButton = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_UpdateButton,  // Button
                    PropertyType = typeof(object),
                    DescriptionProvider = DescriptionProviderUpdateButtonCallback,
                    GetHandler = null,
                    SetHandler = SetHandlerUpdateButton,
                };
            }
            temPropertyAdapter = m_PropertyAdapterUpdateButton;
            if (m_PropertyAdapterUpdateButton != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_Update_Button, temPropertyAdapter);
            }

            if (m_PropertyAdapterCopySettingsToRedundancyPartnersButton == null)
            {
                m_PropertyAdapterCopySettingsToRedundancyPartnersButton = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = c_CopySettingsToRedundancyPartnersButton,  // Button
                    PropertyType = typeof(object),
                    DescriptionProvider = DescriptionProviderCopySettingsToRedundancyPartnersButtonCallback,
                    GetHandler = null,
                    SetHandler = SetHandlerCopySettingsToRedundancyPartnersButton,
                };
            }
            temPropertyAdapter = m_PropertyAdapterCopySettingsToRedundancyPartnersButton;
            if (m_PropertyAdapterCopySettingsToRedundancyPartnersButton != null)
            {
                propertyContainer.TryAddPropertyAdapter(t_CopySettingsToRedundancyPartners_Button, temPropertyAdapter);
            }
            #endregion
        }
        #endregion

        #region [DescriptionProvider callback]
        /// <summary>
        /// Descriptions the provider enable redundancy checkbox callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderEnableRedundancyCheckboxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_EnableRedundancy", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider redundant partner combo box callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderRedundantPartnerComboBoxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_RedundantPartner", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider i p address text box callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderIPAddressTextBoxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_IPAddress", typeof(RedundantOpcResource)); // IP Address
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider redundancy port text box callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderRedundancyPortTextBoxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_Redundancyport", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider server to server port text box callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderServertoServerPortTextBoxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_ServerToServerPort", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider server to server interface combo box callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderServertoServerInterfaceComboBoxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Simple description is label beside property value control.
            simpleDescription = new MultiLanguageString("RedOpc_ServerToServerInterface", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider display button callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderDisplayButtonCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("RedOpc_Display", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider update button callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderUpdateButtonCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("RedOpc_Update", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }

        /// <summary>
        /// Descriptions the provider copy settings to redundancy partners button callback.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        private void DescriptionProviderCopySettingsToRedundancyPartnersButtonCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("RedOpc_CopySettingsToRedundancyPartners", typeof(RedundantOpcResource));
            // No specific details.
            detailedDescription = null;
            // No tooltip.
            tooltipText = null;
        }
        #endregion

        #region [helper function]

        /// <summary>
        /// Refreshes the adapter.
        /// </summary>
        /// <param name="propAdapter">The prop adapter.</param>
        private void RefreshAdapter(ThinPropertyAdapter propAdapter)
        {
            propAdapter.Refresh(PropertyChangedReason.All);
            propAdapter.Refresh(PropertyChangedReason.All, false); // Don't fire event
        }

        #endregion

        #region [get and set handlers]
        /// <summary>
        /// Gets the handler enable redundancy.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        private object GetHandlerEnableRedundancy(PropertyAdapterBase adapter)
        {
            m_FlagEnableRedundancy = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false);  // from XML

            //Enable or disable Redundancy
            m_PropertyAdapterDisplayButton.Enable = m_FlagEnableRedundancy;
            m_PropertyAdapterUpdateButton.Enable = m_FlagEnableRedundancy;

            if (m_FlagEnableRedundancy == true)
            {
                var redundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
                var leadingRedundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);

                if (redundantPartner != null || leadingRedundantPartner != null)
                {
                    m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = true;
                }
                else
                {
                    m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = false;
                }
            }
            else
            {
                m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = false;
            }
            return m_FlagEnableRedundancy;
        }

        /// <summary>
        /// Sets the handler enable redundancy.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerEnableRedundancy(PropertyAdapterBase adapter, object value)
        {
            m_FlagEnableRedundancy = (bool)value;
            m_ConfigObject.AttributeAccess.SetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, m_FlagEnableRedundancy);  // to XML

            // If it is set back to false deactivate the dependents
            if (m_FlagEnableRedundancy == false)
            {
                //Disable when set back to false
                m_PropertyAdapterRedundantPartnerComboBox.Enable = false;
                m_PropertyAdapterIPAddressTextBox.Enable = false;
                m_PropertyAdapterRedundancyPortTextBox.Enable = false;
                m_PropertyAdapterServertoServerPortTextBox.Enable = false;
                m_PropertyAdapterServertoServerInterfaceComboBox.Enable = false;
                m_PropertyAdapterDisplayButton.Enable = false;
                m_PropertyAdapterUpdateButton.Enable = false;
                m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = false;

                var redundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
                var leadingRedundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);

                if (redundantPartner != null && leadingRedundantPartner != null)
                {
                    m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                    m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.LeadingRedundantPartner, leadingRedundantPartner);

                    leadingRedundantPartner.AddLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                }
                else
                {
                    if (redundantPartner != null)
                    {
                        m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                    }
                    if (leadingRedundantPartner != null)
                    {
                        m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.LeadingRedundantPartner, leadingRedundantPartner);
                    }
                }

                //Reset Server to Server Interface to NULL
                if (m_ConfigObject.AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface, new AttributeAccessCode(), null) != null)
                {
                    m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterface, (ICoreObject)null);  // to XML
                }

                PopulateDataForGrid();
                RefreshGrid();
            }
            else
            {
                m_PropertyAdapterRedundantPartnerComboBox.Enable = true;
                m_PropertyAdapterIPAddressTextBox.Enable = true;
                m_PropertyAdapterRedundancyPortTextBox.Enable = true;
                m_PropertyAdapterServertoServerPortTextBox.Enable = true;
                m_PropertyAdapterServertoServerInterfaceComboBox.Enable = true;
                m_PropertyAdapterDisplayButton.Enable = true;
                m_PropertyAdapterUpdateButton.Enable = true;

                SetHandlerIPAddress(m_PropertyAdapterIPAddressTextBox, GetFreeIP());

                // If a valid ip address is set the redundant partner has to be updated
                RefreshAdapter(m_PropertyAdapterRedundantPartnerComboBox);

                // check if there is any modules with interfaces and if found, set the first one of the interface submodules
                if (string.IsNullOrEmpty(m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_ServertoServerInterfaceIp, 
                                                                                                new AttributeAccessCode(), 
                                                                                                string.Empty)) &&
                    m_PropertyAdapterServertoServerInterfaceComboBox.NamedValues.Count > 0)
                {
                    SetHandlerServertoServerInterface(m_PropertyAdapterServertoServerInterfaceComboBox, 
                                                      m_PropertyAdapterServertoServerInterfaceComboBox.NamedValues[0].Value);
                }

                RefreshAdapter(m_PropertyAdapterRedundantPartnerComboBox);

                CreateNewGuid();
                CreateCertificate();
            }
            // Just make the simulated databinding aware of the modification..
            RefreshAdapter(m_PropertyAdapterEnableRedundancyCheckBox);
        }

        /// <summary>
        /// Gets the handler redundant partner.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        private object GetHandlerRedundantPartner(PropertyAdapterBase adapter)
        {
            m_PropertyAdapterRedundantPartnerComboBox.Enable = m_FlagEnableRedundancy;

            if (m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null ||
                    m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null)  // from XML
            {
                return m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), null);
            }
            return null;
        }

        /// <summary>
        /// Sets the handler redundant partner.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerRedundantPartner(PropertyAdapterBase adapter, object value)
        {
            // get the selected partner's name in combobox
            string selectedValue = adapter.NamedValues.Where(s => s.Value == value).Select(s => s.Name.ToString()).First();

            if (Convert.ToString(adapter.PropertyValue) != selectedValue)  // check if previously selected remote partner is still the same.
            {
                ICoreObject redundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
                ICoreObject leadingRedundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
                if (redundantPartner != null && leadingRedundantPartner != null)
                {
                    m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                    m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.LeadingRedundantPartner, leadingRedundantPartner);

                    leadingRedundantPartner.AddLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                }
                else
                {
                    if (redundantPartner != null)
                    {
                        m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.RedundantPartner, redundantPartner);
                    }
                    if (leadingRedundantPartner != null)
                    {
                        m_ConfigObject.CoreObject.RemoveLink(DeviceItemBaseData.LeadingRedundantPartner, leadingRedundantPartner);
                    }
                }

                IsIPAddressTextBoxValidationRequired = false;  // validation fails while setting the IPAddress to other station 

                if (selectedValue != "Own Redundancy Group")  // To set redundant partner or confiure it as a standalone server
                {
                    m_ConfigObject.CoreObject.AddLink(DeviceItemBaseData.LeadingRedundantPartner, value as ICoreObject);
                    m_IsJoiningRedundancyGroup = true;  // To check whether node is joining existing redundancy group or node itself the leading partner.

                    SetHandlerIPAddress(m_PropertyAdapterIPAddressTextBox, selectedValue);  // For refreshing Grid according to the redundancy group joined.

                    //For getting Redundancy and ServertoServer Port value from LeadingRedundantPartner Node
                    var leadingPartnerConfigObject =GetLeadingPartnerConfigObject();
                    if (leadingPartnerConfigObject != null)
                    {
                        int ownRedPort = leadingPartnerConfigObject.AttributeAccess.GetAnyAttribute<int>(t_RedundancyPort_TextBox, new AttributeAccessCode(), 4845);
                        int ownServerToServerPort = leadingPartnerConfigObject.AttributeAccess.GetAnyAttribute<int>(t_ServertoServerPort_TextBox, new AttributeAccessCode(), 4846);

                        SetHandlerRedundancyPort(m_PropertyAdapterRedundancyPortTextBox, ownRedPort);  // For refreshing portValue of textBox.
                        SetHandlerServertoServerPort(m_PropertyAdapterServertoServerPortTextBox, ownServerToServerPort);  // For refreshing portValue of textBox.
                        m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_PcOpcUaGuid, leadingPartnerConfigObject.AttributeAccess.GetAnyAttribute<string>(t_PcOpcUaGuid, new AttributeAccessCode(), string.Empty));  // keep group id of leading partner
                    }

                    m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = true;
                }
                else
                {
                    SetHandlerIPAddress(m_PropertyAdapterIPAddressTextBox, GetFreeIP());  // To set own ipObj and refreshing grid when used "Own redundancy group" is selected
                    m_PropertyAdapterCopySettingsToRedundancyPartnersButton.Enable = false;
                }

                // Make the data aware of the modification
                RefreshAdapter(m_PropertyAdapterRedundantPartnerComboBox);

                IsIPAddressTextBoxValidationRequired = true;
            }
        }

        /// <summary>
        /// Gets the handler IP address.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        private object GetHandlerIPAddress(PropertyAdapterBase adapter)
        {
            m_PropertyAdapterIPAddressTextBox.Enable = m_FlagEnableRedundancy;

            // retrieve the IP from local 
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "192.168.0.1");
        }

        /// <summary>
        /// Sets the handler IP address.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerIPAddress(PropertyAdapterBase adapter, object value)
        {
            m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_IPAddress_TextBox, (string)value);  // to XML
            RefreshAdapter(m_PropertyAdapterIPAddressTextBox);

            // As this change might have impact on the combobox on remote OPC partners (DeviceItemBaseData.RedundantPartner)
            PopulateRedundantPartnerCombobox();
            RefreshAdapter(m_PropertyAdapterRedundantPartnerComboBox);  // Refresh Redundant Partner Combobox

            PopulateDataForGrid();
            RefreshGrid();

            if (m_IsJoiningRedundancyGroup == true)
            {
                ICoreObject leadingRedundantPartner = m_ConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);

                // A joining node takes over certificate and group id of its leading partner.
                string leadPartnerCert = GetConfigObject(leadingRedundantPartner).AttributeAccess.GetAnyAttribute<string>(t_Certificate, new AttributeAccessCode(), string.Empty);
                string leadPartnerPemCert = GetConfigObject(leadingRedundantPartner).AttributeAccess.GetAnyAttribute<string>(t_PemCertificate, new AttributeAccessCode(), string.Empty);
                string leadPartnerGuid = GetConfigObject(leadingRedundantPartner).AttributeAccess.GetAnyAttribute<string>(t_PcOpcUaGuid, new AttributeAccessCode(), string.Empty);

                m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_Certificate, leadPartnerCert);  // to XML
                m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_PemCertificate, leadPartnerPemCert);  // to XML
                m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_PcOpcUaGuid, leadPartnerGuid);
                m_IsJoiningRedundancyGroup = false;
            }
            else
            {
                CreateCertificate();  // Create a new valid certificate after IPAddress modified by user.
                CreateNewGuid();
            }
        }

        /// <summary>
        /// Gets the handler redundancy port.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        private object GetHandlerRedundancyPort(PropertyAdapterBase adapter)
        {
            m_PropertyAdapterRedundancyPortTextBox.Enable = m_FlagEnableRedundancy;

            return m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_RedundancyPort_TextBox, new AttributeAccessCode(), 4845);  // from XML
        }

        /// <summary>
        /// Sets the handler redundancy port.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerRedundancyPort(PropertyAdapterBase adapter, object value)
        {
            m_ConfigObject.AttributeAccess.SetAnyAttribute<int>(t_RedundancyPort_TextBox, (int)value);  // to XML
            RefreshAdapter(m_PropertyAdapterRedundancyPortTextBox);
            CreateNewGuid();
        }

        /// <summary>
        /// Gets the handler server to server port.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        private object GetHandlerServertoServerPort(PropertyAdapterBase adapter)
        {
            m_PropertyAdapterServertoServerPortTextBox.Enable = m_FlagEnableRedundancy;

            return m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_ServertoServerPort_TextBox, new AttributeAccessCode(), 4846);  // from XML
        }

        /// <summary>
        /// Sets the handler server to server port.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerServertoServerPort(PropertyAdapterBase adapter, object value)
        {
            m_ConfigObject.AttributeAccess.SetAnyAttribute<int>(t_ServertoServerPort_TextBox, (int)value);  // to XML
            RefreshAdapter(m_PropertyAdapterServertoServerPortTextBox);
            CreateNewGuid();
        }

        /// <summary>
        /// Gets the handler server to server interface.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        private object GetHandlerServertoServerInterface(PropertyAdapterBase adapter) 
        {
            m_PropertyAdapterServertoServerInterfaceComboBox.Enable = m_FlagEnableRedundancy;
            var ipAddress = m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_ServertoServerInterfaceIp, 
                                                                                        new AttributeAccessCode(), 
                                                                                        string.Empty);
            var serchingToServerInterface = m_ConfigObject.AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface,
                                                                                        new AttributeAccessCode(),
                                                                                        null);

            if (serchingToServerInterface != null)
            {
                return GetSelectedInterfaceFromModule(serchingToServerInterface);                
            }
            else
            {
                return ipAddress;
            }
        }

        /// <summary>
        /// Gets the selected interface from the module
        /// </summary>
        /// <param name="interfaceModule">The Server to Server Interface Module</param>
        private object GetSelectedInterfaceFromModule(IConfigObject interfaceModule)
        {
            var selectedModuleName = interfaceModule.AttributeAccess.GetAnyAttribute<string>("Name",
                                                                                                new AttributeAccessCode(),
                                                                                                string.Empty);
            //Select interface node in currently selected ip address interface module
            var interfaceNodes = NavigationUtilities.GetNodes((IConfigBase)interfaceModule, c_NodeTypeInterface);
            if (interfaceNodes.Count > 0)
            {
                var nodeIPAddress = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress",
                                                                                                                    new AttributeAccessCode(),
                                                                                                                    0);
                var nodeIPProtocolUsed = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed",
                                                                                                                            new AttributeAccessCode(),
                                                                                                                            true);
                //Set interface name
                if (!nodeIPProtocolUsed)
                {
                    selectedModuleName += "(-.-.-.-)";
                }
                else
                {
                    IPAddress currentip = ConvertInt32ToIPv4Address((int)nodeIPAddress);
                    selectedModuleName += "(" + ReverseIP(currentip) + ")"; ;
                }
            }
            return selectedModuleName;
        }
        /// <summary>
        /// Sets the handler server to server interface.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerServertoServerInterface(PropertyAdapterBase adapter, object value)
        {
            AttributeAccessCode annot = new AttributeAccessCode();
            m_ConfigObject.AttributeAccess.GetAnyAttribute<ICoreObject>(t_ServertoServerInterface, annot, null);
            if (!annot.IsOkay)
            {
                m_ConfigObject.AttributeAccess.AddAnyAttribute<ICoreObject>(t_ServertoServerInterface, null, null, false, true);  // to XML                
            }

            if (string.Compare(value.GetType().Name, "String", true, CultureInfo.InvariantCulture) == 0)
            {
                m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterfaceIp, value.ToString());
                m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterface, (ICoreObject)null);  // to XML
            }
            else
            {
                m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterface, (value as IConfigObject).ConfigObject.CoreObject);  // to XML
                m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterfaceIp, string.Empty);
            }
            RefreshAdapter(m_PropertyAdapterServertoServerInterfaceComboBox);
        }

        /// <summary>
        /// Sets the handler update button.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerUpdateButton(PropertyAdapterBase adapter, object value)
        {
            UserControl ctl = new UserControl();
            ctl.Size = new Size(400, 50);
            MultiLanguageString messageText = new MultiLanguageString("Msg_Warning_UpdateCertificate", typeof(RedundantOpcResource));
            MultiLanguageString title = new MultiLanguageString("Update Certificate");

            if (MessageBox.Show(messageText.ToString(), string.Empty, title.ToString(), MessageBoxButtons.OKCancel,
                 MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, ctl).MessageBoxDialogResult == MessageBoxDialogResult.OK)
            {
                CreateCertificate();
            }
        }

        /// <summary>
        /// Sets the handler copy settings to redundancy partners button.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        private void SetHandlerCopySettingsToRedundancyPartnersButton(PropertyAdapterBase adapter, object value)
        {
            UserControl ctl = new UserControl();
            ctl.Size = new Size(400, 50);
            MultiLanguageString messageText = new MultiLanguageString("Msg_Warning_CopySettingsToRedundancyPartners", typeof(RedundantOpcResource));
            MultiLanguageString title = new MultiLanguageString("RedOpc_CopySettingsToRedundancyPartners", typeof(RedundantOpcResource));

            if (MessageBox.Show(messageText.ToString(), string.Empty, title.ToString(), MessageBoxButtons.OKCancel,
               MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, ctl).MessageBoxDialogResult == MessageBoxDialogResult.OK)
            {
                ICoreObject redundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
                int accessTags = (int)ConfigNonProgrammableTargetData.AccessedTags;

                AttributeAccessCode ac = new AttributeAccessCode();
                CoreBlob settings = m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, ac, null);                
                
                using(ICoreObjectCollection accessedTags = m_ConfigObject.ConfigObject.CoreObject.GetLinkedObjects((RelationId)accessTags))
                {
                    while (redundantPartner != null)
                    {
                        IConfigObject redundantPartnerConfig = GetConfigObject(redundantPartner);

                        using(ICoreObjectCollection partnerTags = redundantPartnerConfig.ConfigObject.CoreObject.GetLinkedObjects((RelationId)accessTags))
                        {                                        
                            redundantPartnerConfig.AttributeAccess.GetAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, ac.GetNew(), null);
                            if (!ac.IsOkay)
                            {
                                redundantPartnerConfig.AttributeAccess.AddAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, typeof(CoreBlob).ToString(), new CoreBlob(), false, true);
                            }

                            partnerTags.Clear();
                            (partnerTags  as Siemens.Automation.ObjectFrame.IFixedIndexCollection).Reorganize();

                            foreach (ICoreObject tag in accessedTags)
                            {
                                partnerTags.Add(tag);
                            }


                            redundantPartnerConfig.AttributeAccess.SetAnyAttribute(t_TagSettingsPcOpc, settings);

                            // set also the settings for the next partner
                            redundantPartner = redundantPartnerConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
                        }        

                    }

                    var leadingRedundantPartner = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);

                    while (leadingRedundantPartner != null)
                    {
                        IConfigObject leadingPartnerConfig = GetConfigObject(leadingRedundantPartner);

                        using (ICoreObjectCollection partnerTags = leadingPartnerConfig.ConfigObject.CoreObject.GetLinkedObjects((RelationId)accessTags))
                        {
                            leadingPartnerConfig.AttributeAccess.GetAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, ac.GetNew(), null);
                            if (!ac.IsOkay)
                            {
                                leadingPartnerConfig.AttributeAccess.AddAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, typeof(CoreBlob).ToString(), new CoreBlob(), false, true);
                            }

                            partnerTags.Clear();
                            (partnerTags as Siemens.Automation.ObjectFrame.IFixedIndexCollection).Reorganize();

                            foreach (ICoreObject tag in accessedTags)
                            {
                                partnerTags.Add(tag);
                            }

                            leadingPartnerConfig.AttributeAccess.SetAnyAttribute<CoreBlob>(t_TagSettingsPcOpc, settings);

                            // set also the next
                            leadingRedundantPartner = leadingPartnerConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
                        }                            
                    }
                }                    
            }
        }
        #endregion

        #region [helper functions]
        /// <summary>
        /// Populates the Redundant Partner List.
        /// </summary>
        private void PopulateRedundantPartnerCombobox()
        {
            IConfigBase projectConfigObj;
            IConfigObjectCollection opcCollection;
            projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);

            opcCollection = GetOPCCollection(projectConfigObj);
            var propList = new List<NamedValue>() { new NamedValue(new MultiLanguageString("Own Redundancy Group"), null) };
            bool flagAlreadyAddedBestPartner = false;

            foreach (IConfigObject opcConfig in opcCollection)
            {
                // find out all other OPC servers of the same group size which are configured to enter a redundancy group
                if (PcOpcUaMaxCountOfOpcServerInGroup == opcConfig.ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_PcOpcUaCountOfOpcServerInGroup, new AttributeAccessCode(), 2)
                    && opcConfig.AttributeAccess.GetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false) == true)
                {
                    if ((opcConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) == null)
                        && (opcConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) == null)
                        && m_ConfigObject.CoreObject != opcConfig.ConfigObject.CoreObject)  // disable ownIpObject from the dropdown.
                    {
                        propList.Add(new NamedValue(new MultiLanguageString(opcConfig.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0")), opcConfig.ConfigObject.CoreObject));
                    }
                    else
                    {
                        // all remote opcs which have already a partner in a group can be taken into group if groups are of the same size
                        int countOfOpcServersInRedundancyGroup = GetCountOfOpcServersInRedundancyGroup(opcConfig);

                        if (countOfOpcServersInRedundancyGroup < PcOpcUaMaxCountOfOpcServerInGroup)
                        {
                            // and all remote opcs which are not yet partner, but joinable, are on the end of a redundancy chain
                            if ((opcConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) == null)
                                && (opcConfig.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null))
                            {
                                propList.Add(new NamedValue(new MultiLanguageString(opcConfig.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox
                                                                                                                                        , new AttributeAccessCode()
                                                                                                                                        , "0.0.0.0")),
                                                                                                                            opcConfig.ConfigObject.CoreObject));
                            }
                        }
                        else if (countOfOpcServersInRedundancyGroup == PcOpcUaMaxCountOfOpcServerInGroup && !flagAlreadyAddedBestPartner && m_ConfigObject.CoreObject == opcConfig.ConfigObject.CoreObject)
                        {
                            // if they are of same size, the redundancy pairs has to preserved the redundancy pair.
                            propList.Add(new NamedValue(new MultiLanguageString(opcConfig.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox
                                                                                                                                        , new AttributeAccessCode()
                                                                                                                                        , "0.0.0.0")),
                                                                                                                            opcConfig.ConfigObject.CoreObject));
                            flagAlreadyAddedBestPartner = true;
                        }
                    }
                }
            }
            // Set Named value for Redundant Partner
            m_PropertyAdapterRedundantPartnerComboBox.NamedValues = propList;
        }

        /// <summary>
        /// Gets the count of opc servers in redundancy group.
        /// </summary>
        /// <param name="opcServersConfigObj">The opc servers configuration object.</param>
        /// <returns></returns>
        private int GetCountOfOpcServersInRedundancyGroup(IConfigObject opcServersConfigObj)
        {
            int count = 1;
            IConfigObject opcConfigObject = opcServersConfigObj;
            // count all OPC Servers which are leading redundant partner
            while (opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null)
            {
                count++;
                opcConfigObject = GetConfigObject(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner));
            }
            opcConfigObject = opcServersConfigObj;
            // count all OPC Servers reachable via RedundantPartner
            while (opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null)
            {
                count++;
                opcConfigObject = GetConfigObject(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner));
            }
            return count;
        }

        /// <summary>
        /// Gets the configuration object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        private IConfigObject GetConfigObject(ICoreObject coreObject)
        {
            var projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);

            IConfigObject configObject = projectConfigObj.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject);

            return configObject;
        }

        /// <summary>
        /// Gets the OPC collection.
        /// </summary>
        /// <param name="projectBase">The project base.</param>
        /// <returns></returns>
        private IConfigObjectCollection GetOPCCollection(IConfigBase projectBase)
        {
            //create object collection from project
            IConfigObjectCollection opcCollection = projectBase.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
            GetLinkedObjectsFlags flags = GetLinkedObjectsFlags.None;

            //check for each device , if it is of type PC devices or HMI device
            foreach (ICoreObject device in NavigationUtilities.GetDevices(projectBase.ConfigObject.CoreObject))
            {
                var deviceConfig = projectBase.ConfigObject.HwcnBasicsFacade.GetConfigObject(device).ConfigObjectType;
                if (deviceConfig.Name.StartsWith(c_SPcStationDevice) || deviceConfig.Name.StartsWith(c_SHmiStationDevice))
                {
                    foreach (ICoreObject deviceItem in device.GetLinkedObjects(c_SDeviceItem, flags))
                    {
                        var deviceItemConfig = projectBase.ConfigObject.HwcnBasicsFacade.GetConfigObject(deviceItem);
                        if (Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.IsOpcServer(deviceItemConfig))
                        {
                            opcCollection.Add(deviceItemConfig);
                        }
                    }
                }
            }
            return opcCollection;
        }

        /// <summary>
        /// Populates the server to server interface combobox.
        /// </summary>
        private void PopulateServertoServerInterfaceCombobox()
        {
            List<NamedValue> propList = new List<NamedValue>();
            var lModules = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetParent(m_ConfigObject));

            foreach (IConfigObject lModule in lModules)
            {
                var interfaceModules = NavigationUtilities.GetInterfaceSubmodules(lModule);
                if (interfaceModules.Count > 0)
                {
                    foreach(IConfigObject interfaceModule in interfaceModules)
                    {
                        var selectedModuleName = lModule.AttributeAccess.GetAnyAttribute<string>("Name",
                                                                                                 new AttributeAccessCode(),
                                                                                                 string.Empty);
                        //Select interface node in currently selected ip address interface module
                        var interfaceNodes = NavigationUtilities.GetNodes((IConfigBase)interfaceModule, c_NodeTypeInterface);
                        if (interfaceNodes.Count > 0)
                        {
                            var nodeIPAddress = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress",
                                                                                                                                new AttributeAccessCode(),
                                                                                                                                0);
                            var nodeIPProtocolUsed = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed",
                                                                                                                                     new AttributeAccessCode(),
                                                                                                                                     true);
                            //Set interface name
                            if (!nodeIPProtocolUsed)
                            {
                                propList.Add(new NamedValue(new MultiLanguageString(selectedModuleName + "(-.-.-.-)"), lModule));
                            }
                            else
                            {
                                IPAddress currentip = ConvertInt32ToIPv4Address((int)nodeIPAddress);
                                propList.Add(new NamedValue(new MultiLanguageString(selectedModuleName + "(" + ReverseIP(currentip) + ")"), lModule)); ;
                            }
                        }
                    }
                }
            }
            // Set Named value for ServertoServer Interface
            m_PropertyAdapterServertoServerInterfaceComboBox.NamedValues = propList;
        }

        /// <summary>
        /// Converts the i pv4 address to int32.
        /// </summary>
        /// <param name="ipAddr">The ip addr.</param>
        /// <returns></returns>
        private static int ConvertIPv4AddressToInt32(System.Net.IPAddress ipAddr)
        {
            byte[] ipb = ipAddr.GetAddressBytes();
            return ipb[3] << 24 | ipb[2] << 16 | ipb[1] << 8 | ipb[0];
        }

        /// <summary>
        /// Converts the int32 to i pv4 address.
        /// </summary>
        /// <param name="ipInteger">The ip integer.</param>
        /// <returns></returns>
        private IPAddress ConvertInt32ToIPv4Address(int ipInteger)
        {
            byte[] ipb = new byte[4] { 0, 0, 0, 0 };
            ipb[3] = (byte)((ipInteger >> 24) & 0xFF);
            ipb[2] = (byte)((ipInteger >> 16) & 0xFF);
            ipb[1] = (byte)((ipInteger >> 8) & 0xFF);
            ipb[0] = (byte)((ipInteger) & 0xFF);
            return new IPAddress(ipb);
        }

        /// <summary>
        /// Gets the next IP.
        /// </summary>
        /// <param name="ipAdd">The ip add.</param>
        private string GetNextIP(IPAddress ipAdd)
        {
            Byte[] byteIP = ipAdd.GetAddressBytes();
            Array.Reverse(byteIP);
            int ip = ConvertIPv4AddressToInt32(new System.Net.IPAddress(byteIP));
            ip++;
            ipAdd = ConvertInt32ToIPv4Address(ip);
            return ReverseIP(ipAdd);
        }

        /// <summary>
        /// Gets the Default Free IP.
        /// </summary>
        /// <returns>a free IP</returns>
        private string GetFreeIP()
        {
            // start with helper variable to Check while loop is already entered for first time
            string proposedIPAddress = baseIpAddress.ToString();
            bool ipfound = false;
            IConfigBase projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);
            IConfigObjectCollection opcCollection = GetOPCCollection(projectConfigObj);
            while (!ipfound)
            {
                ipfound = true;
                // loop through whole redundancy group to get IP
                foreach (IConfigObject currentOpc in opcCollection)
                {
                    if (currentOpc.ConfigObject != this.m_ConfigObject)
                    {
                        if (currentOpc.AttributeAccess.GetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false) == true)
                        {
                            //Check IP using another way
                            if (string.Compare(currentOpc.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0"), proposedIPAddress, true, CultureInfo.InvariantCulture) == 0)
                            {
                                //If found check one up as base
                                IPAddress chkips;
                                if (!IPAddress.TryParse(proposedIPAddress, out chkips))
                                {
                                    chkips = baseIpAddress;
                                }
                                proposedIPAddress = GetNextIP(chkips);
                                ipfound = false;
                                break;
                            }
                        }
                    }
                }


                var deviceItem = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetParent(m_ConfigObject));
                foreach (IConfigObject deviceModule in deviceItem)
                {
                    // check if there is any modules with interfaces and if found, set the first one of the interface submodules
                    var interfaceModules = NavigationUtilities.GetInterfaceSubmodules(deviceModule);
                    if (interfaceModules.Count > 0)
                    {
                        foreach (IConfigObject interfaceModule in interfaceModules)
                        {
                            var interfaceNodes = NavigationUtilities.GetNodes((IConfigBase)interfaceModule, c_NodeTypeInterface);
                            if (interfaceNodes.Count > 0)
                            {
                                // get the latest interface
                                if (interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed",
                                                    new AttributeAccessCode(), true))
                                {
                                    long interfaceIpAddress = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress",
                                                    new AttributeAccessCode(), 0);
                                    if (string.Compare(ReverseIP(ConvertInt32ToIPv4Address((int)interfaceIpAddress)), proposedIPAddress, true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        //Check IP using another way
                                        IPAddress chkips;
                                        if (IPAddress.TryParse(proposedIPAddress, out chkips))
                                        {
                                            //If found check one up as base
                                            proposedIPAddress = GetNextIP(chkips);
                                        }
                                        else
                                        {
                                            proposedIPAddress = GetNextIP(baseIpAddress);
                                        }

                                        // stay in while loop again
                                        ipfound = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }

            }
            return proposedIPAddress;
        }

        /// <summary>
        /// Reverses the ip.
        /// </summary>
        /// <param name="ipadd">The ipadd.</param>
        /// <returns></returns>
        private static string ReverseIP(IPAddress ipadd)
        {
            byte[] tmpBytes = ipadd.GetAddressBytes();
            Array.Reverse(tmpBytes);
            return (new IPAddress(tmpBytes)).ToString();
        }

        /// <summary>
        /// Initializes the column headers.
        /// </summary>
        private void InitializeColumnHeaders()
        {
            m_ColumnHeaderRemote = new MultiLanguageString("Text_Remote", typeof(RedundantOpcResource));
            m_ColumnHeaderInterface = new MultiLanguageString("Text_Interface", typeof(RedundantOpcResource));
            m_ColumnHeaderIPAddress = new MultiLanguageString("Text_IPAddress", typeof(RedundantOpcResource));
        }

        #endregion

        #region [Redundancy Group grid]
        /// <summary>
        /// Initializes the grid.
        /// </summary>
        private void InitializeGrid()
        {
            // Create the grid
            m_Grid = new Grid();
            m_Grid.Create(null);

            m_ViewData = new GridViewData();
            m_ViewData.Initialize();

            m_Grid.Body.GridData = m_ViewData;

            // columns
            m_Grid.AddColumn(m_ColumnHeaderRemote, null);
            m_Grid.AddColumn(m_ColumnHeaderInterface, null);
            m_Grid.AddColumn(m_ColumnHeaderIPAddress, null);

            //Remote
            m_Grid.Body.Columns[m_ColumnHeaderRemote.ToString()].Painter = new StringCellPainter() { };
            m_Grid.Body.Columns[m_ColumnHeaderRemote.ToString()].ReadOnly = false;
            m_Grid.Body.Columns[m_ColumnHeaderRemote.ToString()].Width = 200;
            m_Grid.Body.Columns[m_ColumnHeaderRemote.ToString()].Visible = true;

            //Interface
            m_Grid.Body.Columns[m_ColumnHeaderInterface.ToString()].Painter = new StringCellPainter() { };
            m_Grid.Body.Columns[m_ColumnHeaderInterface.ToString()].ReadOnly = false;
            m_Grid.Body.Columns[m_ColumnHeaderInterface.ToString()].Width = 100;

            //IP Address
            m_Grid.Body.Columns[m_ColumnHeaderIPAddress.ToString()].Painter = new StringCellPainter() { };
            m_Grid.Body.Columns[m_ColumnHeaderIPAddress.ToString()].ReadOnly = false;
            m_Grid.Body.Columns[m_ColumnHeaderIPAddress.ToString()].Width = 100;

            m_Grid.DoOperation();
        }

        /// <summary>
        /// Refreshes the grid.
        /// </summary>
        private void RefreshGrid()
        {
            if (m_Grid != null)
            {
                m_ViewData.DataSource.Clear();

                m_Grid.SuspendLayout();
                if (m_RemoteStationName != null)
                {
                    for (int i = 0; i < m_RemoteStationName.Count; i++)
                    {
                        if (m_RemoteInterfaceIP != null && m_RemoteInterfaceIP.Count > 0)
                        {
                            m_Item = new GridRowItem { Remote = m_RemoteStationName[i], Interface = m_RemoteInterfaceName[i], IPAddr = m_RemoteInterfaceIP[i] };
                        }
                        else
                        {
                            m_Item = new GridRowItem { Remote = m_RemoteStationName[i], Interface = string.Empty, IPAddr = string.Empty };
                        }
                        // fill the grid
                        m_ViewData.DataSource.Add(m_Item);
                    }
                }

                m_ViewData.UpdateView();

                m_Grid.Body?.Rebuild();
                m_Grid.ResumeLayout();
            }
        }
        #endregion

        #region [Button callback]

        /// <summary>
        /// Handles the  redundant OPC display certificate button callback.
        /// </summary>
        /// <param name="sender">Event Sender.</param>
        /// <param name="args">Event Parameters.</param>
        private void OnDisplayButtonClick(object sender, EventArgs args)
        {
            Control ctrl = sender as Control;

            AttributeAccessCode annot = new AttributeAccessCode();
            string certStr = m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_Certificate, annot, string.Empty);

            if (annot.IsOkay == false)
            {
                // certificate data not available
                return;
            }

            // convert from ascii to binary
            byte[] cert = StrToByteArray(certStr);

            // decrypt DER
            if (EncryptDerAndPem(ref cert) == false)
            {
                return;
            }

            IntPtr hWinHandle = ctrl.Handle;

            try
            {
                X509Certificate2UI.DisplayCertificate(new X509Certificate2(cert), hWinHandle);
            }
            catch (CryptographicException)
            {
                IFeedbackService feedService = m_ConfigObject.HwcnBasicsFacade.FeedbackService;
                if (feedService != null && feedService.DefaultContext != null)
                {
                    feedService.DefaultContext.Log(
                        "AcfConsistencyCheckRedundantOpcFeedback",
                        "SHOW_CERTIFICATE_INVALID",
                        DisplayStrategy.ConsistencyCheckingLog,
                        new MessageCellParameters(null, null)
                        );
                }
            }
        }

        /// <summary>
        /// Handles the Disposed event of the display button control.
        /// </summary>
        /// <param name="sender">Event Sender.</param>
        /// <param name="args">Event Parameters.</param>
        private void OnDisplayButtonDisposed(object sender, EventArgs args)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                ctrl.Disposed -= OnDisplayButtonDisposed;
                ctrl.Click -= OnDisplayButtonClick;
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Seconds the level i p address text box validation.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool SecondLevelIPAddressTextBoxValidation(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            //Verify IP Adress
            IPAddressErrorCodes errorCode;
            IPAddressBase.ParseString<Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.IPAddress>(out errorCode, (string)inputValue);

            if (errorCode == IPAddressErrorCodes.HOSTPART_INVALID)  // Inavlid IP address entered
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = new MultiLanguageString("Msg_ValidationErrorIE_IPWrong", typeof(RedundantOpcResource)).ToString();
                return false;
            }
            else if (errorCode == IPAddressErrorCodes.LOOPBACK)
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = new MultiLanguageString("Msg_ValidationErrorIE_IPLoopbackAddress", typeof(RedundantOpcResource)).ToString();
                return false;
            }
            else if (errorCode == IPAddressErrorCodes.ADDRESS_EMPTY)
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = new MultiLanguageString("Msg_ValidationErrorIE_IPAddressEmpty", typeof(RedundantOpcResource)).ToString();
                return false;
            }

            if (IsIPAddressTextBoxValidationRequired)
            {
                // must be different to other used ones, except own one
                var projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);

                IConfigObjectCollection opcCollection = GetOPCCollection(projectConfigObj);

                List<ICoreObject> ownGroupOpc = GetOpcServersInRedundancyGroup(m_ConfigObject);
                foreach (IConfigObject Opc in opcCollection)
                {
                    if (Opc.ConfigObject != this.m_ConfigObject)
                    {
                        if (!ownGroupOpc.Contains(Opc.ConfigObject.CoreObject))
                        {
                            if (Opc.AttributeAccess.GetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false) == true)
                            {
                                //Check IP using another way
                                if (string.Compare(Opc.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0"), inputValue.ToString(), true, CultureInfo.InvariantCulture) == 0)
                                {
                                    errorInfo.ErrorState = ErrorState.UserInputError;
                                    errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_IPAlreadyUsedbyRedundancyGroup;
                                    return false;
                                }
                            }
                        }
                    }
                }

                var deviceItem = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetParent(m_ConfigObject));
                foreach (IConfigObject deviceModule in deviceItem)
                {
                    // check if there is any modules with interfaces and if found, set the first one of the interface submodules
                    var interfaceModules = NavigationUtilities.GetInterfaceSubmodules(deviceModule);
                    if (interfaceModules.Count > 0)
                    {
                        foreach (IConfigObject interfaceModule in interfaceModules)
                        {
                            var interfaceNodes = NavigationUtilities.GetNodes((IConfigBase)interfaceModule, c_NodeTypeInterface);
                            if (interfaceNodes.Count > 0)
                            {
                                // get the latest interface
                                if (interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed",
                                                    new AttributeAccessCode(), true))
                                {
                                    long interfaceIpAddress = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress",
                                                    new AttributeAccessCode(), 0);
                                    //Check IP using another way
                                    if (string.Compare(ReverseIP(ConvertInt32ToIPv4Address((int)interfaceIpAddress)), inputValue.ToString(), true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        errorInfo.ErrorState = ErrorState.UserInputError;
                                        errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_IPAddressUsedbyInterfaceModule;
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Seconds the level redundancy port validation.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool SecondLevelRedundancyPortValidation(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Check Redundancy Port is between Min and MAx range
            int redPortValue;
            if (!Int32.TryParse(inputValue.ToString(), out redPortValue) || redPortValue < 1 || redPortValue > 65535)
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_PortValueOutofRange;
                return false;
            }

            //Check both Redundancy and Server to Server Ports are not same
            if (redPortValue == m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_ServertoServerPort_TextBox, new AttributeAccessCode(), 4846))
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_RedundancyPort;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seconds the level server to server port validation.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool SecondLevelServertoServerPortValidation(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Check ServertoServer Port is between Min and MAx range
            int ServertoServerPortValue;
            if (!Int32.TryParse(inputValue.ToString(), out ServertoServerPortValue) || ServertoServerPortValue < 1 || ServertoServerPortValue > 65535)
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_PortValueOutofRange;
                return false;
            }

            //Check both Redundancy and Server to Server Ports are not same
            if (ServertoServerPortValue == m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(t_RedundancyPort_TextBox, new AttributeAccessCode(), 4845))
            {
                errorInfo.ErrorState = ErrorState.UserInputError;
                errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_ServertoServerPort;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seconds the level servertoserver interface validation.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool SecondLevelServertoServerInterfaceValidation(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Check Default IP address of Editted value then give user warning
            if (string.Compare(inputValue.GetType().Name, "String", true, CultureInfo.InvariantCulture) == 0)
            {
                string ipAddressFormat = inputValue as string;
                if (string.Compare(ipAddressFormat, "0.0.0.0") == 0)
                {
                    errorInfo.ErrorState = ErrorState.UserInputError;
                    errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_InvalidIPFormat;
                    return false;
                }

                // Check whether correct format is saved.               
                IPAddress chkips;
                if (!IPAddress.TryParse(ipAddressFormat, out chkips))
                {
                    errorInfo.ErrorState = ErrorState.UserInputError;
                    errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_InvalidIPFormat;
                    return false;
                }

                //Check it has all 4 octets
                var splittedIp = ipAddressFormat.Split(new char[] { '.' });
                if (splittedIp.Length != 4)
                {
                    errorInfo.ErrorState = ErrorState.UserInputError;
                    errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_InvalidIPFormat;
                    return false;
                }

                var projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);
                IConfigObjectCollection opcCollection = GetOPCCollection(projectConfigObj);
                foreach (IConfigObject currentOpc in opcCollection)
                {
                    if (currentOpc.AttributeAccess.GetAnyAttribute<bool>(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false) == true)
                    {
                        //Check IP using another way
                        if (string.Compare(currentOpc.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0"),
                                           ipAddressFormat, true, CultureInfo.InvariantCulture) == 0)
                        {
                            errorInfo.ErrorState = ErrorState.UserInputError;
                            errorInfo.ErrorDescription = RedundantOpcResource.Msg_ValidationError_IPAlreadyUsedbyRedundancyGroup;
                            return false;
                        }
                    }
                }
            }
            return true;

        }
        #endregion


        #region [helper]
        /// <summary>
        /// Populates the data for grid.
        /// </summary>
        private void PopulateDataForGrid()
        {
            m_RemoteStationName.Clear();
            m_RemoteInterfaceName.Clear();
            m_RemoteInterfaceIP.Clear();

            List<ICoreObject> ownGroupOpc = GetOpcServersInRedundancyGroup(m_ConfigObject);
            if (ownGroupOpc.Count > 0)
            {
                foreach (var item in ownGroupOpc)
                {
                    // select the remote station name for display
                    m_RemoteStationName.Add(GetRemoteStationName(GetConfigObject(item)) + @"\OPCServer\S7");

                    var serverToServerInterfaceIp = GetConfigObject(item).AttributeAccess.GetAnyAttribute<string>(t_ServertoServerInterfaceIp,
                                                                                                              new AttributeAccessCode(),
                                                                                                              string.Empty);
                    var serverToServerInterface = GetConfigObject(item).AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface,
                                                                                                              new AttributeAccessCode(),
                                                                                                              null);

                    if (serverToServerInterface != null)
                    {
                        //Checking whether Name is valid and not empty
                        string selectedModuleName = serverToServerInterface.AttributeAccess.GetAnyAttribute<string>("Name",
                                                                                                  new AttributeAccessCode(),
                                                                                                  string.Empty);
                        int ipCountBefore = m_RemoteInterfaceIP.Count;
                        var ipAddressInterfaces = NavigationUtilities.GetInterfaceSubmodules(serverToServerInterface);
                        if (ipAddressInterfaces.Count > 0)
                        {
                            foreach (IConfigObject ipAddressInterface in ipAddressInterfaces)
                            {
                                //Select interface node in new selected ip address interface module
                                var interfaceNodes = NavigationUtilities.GetNodes((IConfigBase)ipAddressInterface, c_NodeTypeInterface);
                                if (interfaceNodes.Count > 0)
                                {
                                    var nodeIPAddress = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress",
                                                                                                                                      new AttributeAccessCode(),
                                                                                                                                      0);
                                    var nodeIPProtocolUsed = interfaceNodes[interfaceNodes.Count - 1].AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed",
                                                                                                                                             new AttributeAccessCode(),
                                                                                                                                             true);
                                    //Set interface ip
                                    if (!nodeIPProtocolUsed)
                                    {
                                        m_RemoteInterfaceIP.Add("-.-.-.-");
                                    }
                                    else
                                    {
                                        IPAddress interfaceAddress = ConvertInt32ToIPv4Address((int)nodeIPAddress);
                                        m_RemoteInterfaceIP.Add(ReverseIP(interfaceAddress));
                                    }
                                    break;
                                }
                            }
                        }
                        if (m_RemoteInterfaceIP.Count == ipCountBefore)
                        {
                            m_RemoteInterfaceIP.Add(string.Empty);
                        }
                        //Set interface name
                        m_RemoteInterfaceName.Add(selectedModuleName);
                    }
                    else
                    {
                        // default incoming from the xml
                        m_RemoteInterfaceIP.Add(serverToServerInterfaceIp);
                        m_RemoteInterfaceName.Add(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the OPC servers in redundancy group.
        /// </summary>
        /// <param name="currentOpcServer">The current opc server.</param>
        /// <returns></returns>
        private List<ICoreObject> GetOpcServersInRedundancyGroup(IConfigBase currentOpcServer)
        {
            List<ICoreObject> opcServersCollection = new List<ICoreObject>();
            IConfigObject opcConfigObject = (IConfigObject)currentOpcServer;
            // collect all OPC Servers which are leading redundant partner
            while (opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null)
            {
                opcServersCollection.Add(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner));
                opcConfigObject = GetConfigObject(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner));
            }
            opcConfigObject = (IConfigObject)currentOpcServer;
            // collect all OPC Servers reachable via RedundantPartner
            while (opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null)
            {
                opcServersCollection.Add(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner));
                opcConfigObject = GetConfigObject(opcConfigObject.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner));
            }
            return opcServersCollection;
        }

        /// <summary>
        /// Gets the leading partner configuration object.
        /// </summary>
        /// <returns></returns>
        private IConfigObject GetLeadingPartnerConfigObject()
        {
            IConfigBase leadingConfigObject = null;
            var projectConfigObj = NavigationUtilities.GetProject(m_ConfigObject);
            var leadingRedundantPartnerObject = m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);

            if (leadingRedundantPartnerObject != null)
            {
                leadingConfigObject = projectConfigObj.ConfigObject.HwcnBasicsFacade.GetConfigObject(leadingRedundantPartnerObject);
            }

            return (IConfigObject)leadingConfigObject;
        }
        /// <summary>
        /// Gets the name of the remote station.
        /// </summary>
        /// <param name="partnerConfigObject">The partner configuration object.</param>
        /// <returns></returns>
        private string GetRemoteStationName(IConfigObject partnerConfigObject)
        {
            if (partnerConfigObject != null)
            {
                return NavigationUtilities.GetParent(partnerConfigObject).AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates the certificate.
        /// </summary>
        private void CreateCertificate()
        {
            // create new guid using system function
            string guid = "{" + System.Guid.NewGuid().ToString() + "}";

            string iPAddress = ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0");
            string url = "URI:{URI}, DNS:{IPAddress}";
            url = url.Replace("{IPAddress}", iPAddress);
            url = url.Replace("{URI}", "urn:" + iPAddress + c_UaDefStringSiemens + guid.ToString());

            byte[] certificate;
            byte[] pemCertificate;            

            if (CreateCertificate(url, c_Subject, out certificate, out pemCertificate, 20) == 0)
            {
                byte[] temp = certificate;
                if (EncryptDerAndPem(ref temp) == false)
                {
                    return;
                }

                byte[] temppem = pemCertificate;
                if (EncryptDerAndPem(ref temppem) == false)
                {
                    return;
                }

                // convert from binary to ascii
                string str = Convert.ToBase64String(temp);
                string pemstr = Convert.ToBase64String(temppem);

                m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_Certificate, str);  // to XML
                m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_PemCertificate, pemstr);  // to XML
            }
        }

        /// <summary>
        /// Strings to byte array.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static byte[] StrToByteArray(string str)
        {
            return Convert.FromBase64String(str);
        }
        
        /// <summary>
        /// Used for encryption of certificate
        /// </summary>
        /// <param name="buffer">byte buffer to encrypted.</param>
        private static bool EncryptDerAndPem(ref byte[] buffer)
        {
            byte[] pwd = { 0x00, 0x00, 0x00, 0x00 };  // placeholder key

            for (long i = buffer.Length - 1; i >= 0; i--)
            {
                // encrypt at new position
                buffer[i] = (byte)(buffer[i] ^ pwd[i & 0x3]);
            }
            return true;
        }

        /// <summary>
        /// Creates the new guid.
        /// </summary>
        private void CreateNewGuid()
        {
            string guid = System.Guid.NewGuid().ToString();
            m_ConfigObject.AttributeAccess.SetAnyAttribute<string>(t_PcOpcUaGuid, guid);  // to XML
        }
        #endregion

        #region implementation of abstract base class
        /// <summary>
        /// called inside of the cell to fill the content inside of the grid cells
        /// if a specific id is detected by the "name" of the corresponding control
        /// </summary>
        /// <param name="control">the control to fill with content</param>
        public void CustomLayoutUserControlCallBack(Control control)
        {
            if (control != null)
            {
                if ((control is CustomLayoutUserControl) && control.Name.Equals(c_RedundancyGroupGridTargetId))
                {
                    m_Grid?.Dispose();
                    m_ViewData?.Dispose();
                    InitializeGrid();
                    var controlHost = m_Grid as Control;
                    DpiAwarenessHelper.AddControl(control, controlHost);
                    m_ViewData.DataSource.Clear();
                    PopulateDataForGrid();
                    RefreshGrid();
                }
            }
        }

        /// <summary>
        /// Redundants the OPC display certificate button call back.
        /// </summary>
        /// <param name="control">The control.</param>
        public void RedundantOpcDisplayCertificateButtonCallBack(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            control.Click += OnDisplayButtonClick;
            control.Disposed += OnDisplayButtonDisposed;
        }

        /// <summary>
        /// Disposes the spec. own resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the spec. own resources
        /// </summary>
        /// <param name="disposing">Indicator if managed objects should be disposed</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Grid != null)
                {
                    m_Grid.Dispose();
                    m_Grid = null;
                }

                if (m_ViewData != null)
                {
                    m_ViewData.Dispose();
                    m_ViewData = null;
                }

                if (m_Item != null)
                {
                    m_Item = null;
                }

                if (m_ConfigObject != null)
                {
                    m_ConfigObject = null;
                }

                if (m_NextFreeIPAddress != null)
                {
                    m_NextFreeIPAddress = null;
                }

                if (m_PropertyAdapterEnableRedundancyCheckBox != null)
                {
                    m_PropertyAdapterEnableRedundancyCheckBox = null;
                }
                if (m_PropertyAdapterRedundantPartnerComboBox != null)
                {
                    m_PropertyAdapterRedundantPartnerComboBox = null;
                }
                if (m_PropertyAdapterIPAddressTextBox != null)
                {
                    m_PropertyAdapterIPAddressTextBox = null;
                }
                if (m_PropertyAdapterRedundancyPortTextBox != null)
                {
                    m_PropertyAdapterRedundancyPortTextBox = null;
                }
                if (m_PropertyAdapterServertoServerPortTextBox != null)
                {
                    m_PropertyAdapterServertoServerPortTextBox = null;
                }
                if (m_PropertyAdapterServertoServerInterfaceComboBox != null)
                {
                    m_PropertyAdapterServertoServerInterfaceComboBox = null;
                }
                if (m_PropertyAdapterDisplayButton != null)
                {
                    m_PropertyAdapterDisplayButton = null;
                }
                if (m_PropertyAdapterUpdateButton != null)
                {
                    m_PropertyAdapterUpdateButton = null;
                }
                if (m_ColumnHeaderRemote != null)
                {
                    m_ColumnHeaderRemote = null;
                }
                if (m_ColumnHeaderInterface != null)
                {
                    m_ColumnHeaderInterface = null;
                }
                if (m_ColumnHeaderIPAddress != null)
                {
                    m_ColumnHeaderIPAddress = null;
                }

                if (m_RemoteStationName != null)
                {
                    m_RemoteStationName.Clear();
                    m_RemoteStationName = null;
                }
                if (m_RemoteInterfaceName != null)
                {
                    m_RemoteInterfaceName.Clear();
                    m_RemoteInterfaceName = null;
                }
                if (m_RemoteInterfaceIP != null)
                {
                    m_RemoteInterfaceIP.Clear();
                    m_RemoteInterfaceIP = null;
                }
            }
        }
        #endregion

        #region [Certificate Creation]
        /// <summary>
        /// Converts the string to an ASCII byte array.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static byte[] StringToByteArray(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }
            return new System.Text.ASCIIEncoding().GetBytes(str);
        }

        /// <summary>
        /// Add X509 extensions for certificate creation.
        /// </summary>
        /// <param name="san">The san.</param>
        /// <returns></returns>
        public static IList<IX509Extension> PrepareX509Extensions(string san)
        {
            IList<IX509Extension> x509Ext = new List<IX509Extension>
            {
                new X509Extension(X509ExtensionType.BasicConstraints, "CA:FALSE", true),  // BasicConstraints
                new X509Extension(X509ExtensionType.Usage, "nonRepudiation, digitalSignature, keyEncipherment, dataEncipherment, keyCertSign", true),  // Usage
                new X509Extension(X509ExtensionType.ExtendedUsage, "serverAuth, clientAuth", true),  // ExtendedUsage
                new X509Extension(X509ExtensionType.Comment, "\"OpenSSL Generated Certificate\"", false),  // Comment
                new X509Extension(X509ExtensionType.SubjectKeyIdentifier, "hash", false),  // SubjectKeyId
                new X509Extension(X509ExtensionType.AuthorityKeyIdentifier, "keyid,issuer:always", false)  // AuthorityKeyId
            };
            if (!String.IsNullOrEmpty(san))
            {
                x509Ext.Add(new X509Extension(X509ExtensionType.SubjectAlternativeName, san, false));  // AlternativeName
            }

            return x509Ext;
        }

        /// <summary>
        /// Creates X509 certificate.
        /// </summary>
        /// <param name="commonName">The subject.</param>
        /// <param name="altName">The alternate names.</param>
        /// <param name="messageDigest">The digest used for signing the certificate.</param>
        /// <returns></returns>
        internal IX509Certificate CreateSelfSignedCertificate(string commonName, string altName, MessageDigest messageDigest)
        {
            // replace _ by - in common name because openssl is not able to digest this. don't know why...
            commonName = commonName.Replace("_", "-");

            var validFrom = System.DateTime.UtcNow;
            var validTo = validFrom.AddYears(m_CertificateLifetimeInYears);

            // create public key
            RSAKeySize rsaKeySize = RSAKeySize.RSA2048;
            CipherMode cipherMode = CipherMode.NoEncryption;
            Func<SecureString> passwordCallback = null;
            var publicKeyInfo = OpenSslManager.GenerateRSACryptography(ref rsaKeySize, ref cipherMode, ref passwordCallback);

            // create dn
            IX509Name subject = new X509Name(commonName);
            using (var random = RandomNumberGenerator.Create())
            {
                var byteArray = new byte[8];
                random.GetBytes(byteArray);    // Generate a serial number at least 1 random number ++ to fullfil Part 15
                var serialNo = new BigInteger(byteArray);
                // add x509 extensions
                var x509Ext = PrepareX509Extensions(altName);
                // sign it
                Asn1Type asn1Type = Asn1Type.Octet;
                return OpenSslManager.GenerateSelfSigned(ref asn1Type, ref serialNo, ref subject, ref publicKeyInfo, ref messageDigest, ref validFrom, ref validTo, ref x509Ext);
            }
        }

        /// <summary>
        /// Creates the certificate.
        /// </summary>
        /// <param name="altName">Alternate name for certificate.</param>
        /// <param name="subject">Subject for certificate.</param>
        /// <param name="certData">Certificate.</param>
        /// <param name="pemData">PEM data.</param>
        /// <param name="lifetimeInYears">365 * years=days.</param>
        /// <returns></returns>
        private int CreateCertificate(string altName, string subject, out byte[] certData, out byte[] pemData, ushort lifetimeInYears)
        {
            m_CertificateLifetimeInYears = lifetimeInYears;
            var sslCert = CreateSelfSignedCertificate(subject, altName, MessageDigest.SHA256);

            pemData = sslCert.CryptographicKey.PrivateKey;
            certData = sslCert.Certificate;

            return 0;
        }

        // incapsulation of X509 name objects conaining distinct name members
        internal class X509Name : IX509Name
        {
            public X509Name(string commonName)
            {
                this.CommonName = commonName;
            }

            public String Country { get; set; }
            public String CommonName { get; set; }
            public String DomainComponent { get; set; }
            public String Loacality { get; set; }
            public String Organization { get; set; }
            public String OrganizationalUnit { get; set; }
            public String StateOrProvince { get; set; }
            public String Email { get; set; }
            public String Surname { get; set; }
            public String SerialNumber { get; set; }
            public String Street { get; set; }
            public String Title { get; set; }
            public String GivenName { get; set; }
            public String UserId { get; set; }
            public String DistinguishedName { get; set; }
            public String Initials { get; set; }
            public String Pseudonym { get; set; }
            public String GenerationQualifier { get; set; }
        }

        internal class X509Extension : IX509Extension
        {
            public X509Extension(X509ExtensionType extensionType, string value, bool critical)
            {
                ExtensionType = extensionType;
                IsCritical = critical;
                Value = value;
            }
            public X509ExtensionType ExtensionType { get; set; }
            public bool IsCritical { get; set; }
            public string Value { get; set; }
        }
        #endregion
    }
}
