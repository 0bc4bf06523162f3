/*
 * Builds the property view for one IO system: it creates the adapters that link its checkboxes,
 * text boxes and number combo box to values held by the IO system's business-logic service, and it
 * rewrites the dialog's XML template before it is shown. When SubnetIsThePvcHost is set, every
 * control, tree and page id gets the controller prefix and the position-number suffix, and the
 * targetID values found along the way become client callback keys. Otherwise the IO system
 * container node is removed from the tree and its child sections are moved up a level. A change to
 * the address-tailoring flag turns the device-controller-name checkbox on or off. Dispose, which
 * dialog teardown triggers, releases the services, the subscription and the navigation button.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.TypedModelObjects;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    internal class IOSystemPropertyViewController : PropertyViewControllerBase, IDisposable
    {
        /// <summary>
        /// Default client callback key, registered by GetClientCallbacks only when template
        /// preparation collected no prefixed targetID values.
        /// </summary>
        private const string m_GotoIOSystemPictureTargetID = "NavigateToIOControllerPictureContainerTargetId";
        /// <summary>
        /// Set once in the constructor; decides whether the hardware identifier adapter is created
        /// and whether the sec_HardwareIdentifierHeader tree section is kept.
        /// </summary>
        private readonly bool m_IsHardwareIdentifierNecessary;
        /// <summary>
        /// Id of an extra dialog whose tree node and page are merged into this template; when it is
        /// null, neither the WLAN parameter adapter nor the extra sections are added.
        /// </summary>
        private String m_IWlanPbLinkDialogId;
        private bool m_IsDisposed;
        private AddressTailorGUICentral m_AddressTailorGUICentral;
        private IBLService m_IOSystemBLService;
        private IBLService m_AddressTailorBLService;
        private IServiceProvider m_ViewContext;
        private GraphicsContainer m_NavigateToIOControllerGraphicsContainer;
        /// <summary>
        /// Prefixed targetID values gathered by MakeControlNodeUnique while the template is
        /// rewritten, then handed to the base class as callback keys.
        /// </summary>
        private readonly List<string> m_clientCallbacks;

        /// <summary>
        /// When true, ids are made unique with ControllerNamePrefix and IoSystemNrSuffix and the
        /// tree keeps its IO system container; when false, both parts are empty strings and the
        /// container is flattened away.
        /// </summary>
        public Boolean SubnetIsThePvcHost { get; set; }

        private string m_ControllerNamePrefix = string.Empty;
        public string ControllerNamePrefix
        {
            get
            {
                // The prefix is built lazily and cached, and only in host mode; outside host mode
                // it stays empty, so all derived ids fall back to the bare names.
                if (this.SubnetIsThePvcHost && string.IsNullOrEmpty(m_ControllerNamePrefix))
                {
                    if (this.ConfigObject != null)
                    {
                        IConfigBase controller = this.ConfigObject.GetControllerOfIOSystem();
                        if (controller != null)
                        {
                            // Controller name followed by the hash code of the controller's core
                            // object id, e.g. "PLC_1" and hash 12345 give "PLC_112345". A negative
                            // hash adds its minus sign. Once set, this value is reused for the
                            // lifetime of the controller.
                            m_ControllerNamePrefix = this.ControllerName + controller.CoreObject.Id.GetHashCode();
                        }
                    }
                }
                return m_ControllerNamePrefix;
            }
        }

        private string m_ControllerName = string.Empty;
        public string ControllerName
        {
            get
            {
                // Cached after the first successful lookup; if no controller is found, the empty
                // value is returned and the lookup is repeated on the next access.
                if (string.IsNullOrEmpty(m_ControllerName))
                {
                    if (this.ConfigObject != null)
                    {
                        IConfigObject controller = this.ConfigObject.GetControllerOfIOSystem();
                        if (controller != null)
                        {
                            // Characters that are not valid in XML are stripped because this name
                            // is written into the template's tree text and used as an id prefix.
                            m_ControllerName = controller.GetName().RemoveInvalidXmlChars();
                        }
                    }
                }
                return m_ControllerName;
            }
        }

        public string IoSystemNrSuffix
        {
            get
            {
                // Not cached: the current PositionNumber is read on every access, so every id
                // built from it follows the number the IO system has at that moment.
                if (this.SubnetIsThePvcHost && this.m_IOSystemBLService != null)
                {
                    return this.m_IOSystemBLService.GetBLProperty<int>("PositionNumber").PropertyValue.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The property names below all follow the pattern prefix + base name + suffix, e.g.
        /// "PLC_112345" + "IOSystemNameTextBox" + "100". Outside host mode they are just the base
        /// name. The same pattern is applied to the template ids, so adapters and controls match.
        /// </summary>
        private string UseNameInDeviceControllerLabelCheckbox => ControllerNamePrefix + "UseNameInDeviceControllerLabelCheckbox" + IoSystemNrSuffix;

        private string PnIoAddressTailoringCheckbox => ControllerNamePrefix + "PnIoAddressTailoringCheckbox" + IoSystemNrSuffix;

        private string IOControllerNameTextBox => ControllerNamePrefix + "IOControllerNameTextBox" + IoSystemNrSuffix;

        private string NameTextBox => ControllerNamePrefix + "IOSystemNameTextBox" + IoSystemNrSuffix;

        private string WlanParamTextBox => ControllerNamePrefix + "IOSystemWlanParamTextBox" + IoSystemNrSuffix;

        private string HardwareIdentifierTextBox => ControllerNamePrefix + "HardwareIdentifierTextBox" + IoSystemNrSuffix;

        private string NumberComboBox => ControllerNamePrefix + "IOSystemNumberComboBox" + IoSystemNrSuffix;

        public String IWlanPbLinkDialogId
        {
            get
            {
                return this.m_IWlanPbLinkDialogId;
            }

            set
            {
                this.m_IWlanPbLinkDialogId = value;
            }
        }

        /// <summary>
        /// Delegates to the main constructor without a view context, which
        /// OnNavigateIOSystemSettingsButtonPressed later passes on to GotoSection.
        /// </summary>
        public IOSystemPropertyViewController(IConfigBase configObject, bool isHardwareIdentifierNecessary)
            : this(configObject, null, isHardwareIdentifierNecessary)
        {
        }

        public IOSystemPropertyViewController(IConfigBase configObject,
            IServiceProvider viewContext,
            bool isHardwareIdentifierNecessary)
            : base(configObject)
        {
            m_ViewContext = viewContext;
            m_IsHardwareIdentifierNecessary = isHardwareIdentifierNecessary;
            // The tailoring helper is created first because CreatePropertyAdapters and
            // PrepareXmlTemplate both depend on it. The cast requires that configObject also
            // implements IConfigObject.
            m_AddressTailorGUICentral = new AddressTailorGUICentral((IConfigObject)configObject);
            // Loads the service factory by its type name through the working context's loader, and
            // uses it to obtain the IO system's business-logic service.
            IBLServiceFactory factory = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            m_IOSystemBLService = factory.GetBLService<IBaseBehavior>(configObject, "ITypedModelObjectIOSystem") as IBLService;
            // Takes the first linked address-tailoring service, or null when none is linked;
            // OnDialogInitialized and Dispose both check for null before using it.
            m_AddressTailorBLService = m_IOSystemBLService.GetLinkedBLServiceList<IBLService>("AddressTailorBL", null, false).FirstOrDefault();
            m_clientCallbacks = new List<string>();
        }

        /// <summary>
        /// Entry point for the control tied to the navigation target; a null control is ignored,
        /// and anything that is not a GraphicsContainer is skipped inside InitializeGotoButton.
        /// </summary>
        public void NavigateToIOControllerPictureContainerCallBack(Control control)
        {
            if (control == null)
            {
                return;
            }

            this.InitializeGotoButton(control);
        }

        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // Starts from the base class dictionary, or from an empty one if the base returns
            // null, so that base registrations are kept.
            var clientCallbackDict = base.GetClientCallbacks();
            if (clientCallbackDict == null)
            {
                clientCallbackDict = new Dictionary<string, object>();
            }

            // Collected targetID values replace the default key instead of being added to it. Each
            // key must be new to the dictionary, because Add throws when a key is already present.
            if (m_clientCallbacks.Count > 0)
            {
                foreach (var clientCallback in m_clientCallbacks)
                {
                   clientCallbackDict.Add(clientCallback, this);
                }
            }
            else
            {
                clientCallbackDict.Add(m_GotoIOSystemPictureTargetID, this);
            }

            return clientCallbackDict;
        }

        /// <summary>
        /// Without a linked tailoring service, the checkbox stays enabled and no change handler is
        /// attached.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            if (this.m_AddressTailorBLService == null)
            {
                return;
            }

            var addressTailoringBLP = this.m_AddressTailorBLService.GetBLProperty<bool>("PnIoAddressTailoringEnabled");
            // Subscribes so that later changes of the tailoring flag keep the checkbox state in
            // step; Dispose removes this handler.
            addressTailoringBLP.PropertyChanged += OnAddressTailorBLP_PropertyChanged;
            // The event only reports later changes, so the initial value is applied here: when
            // tailoring is already on, the device-controller-name checkbox starts disabled.
            if (addressTailoringBLP.PropertyValue)
            {
                this[UseNameInDeviceControllerLabelCheckbox].Enable = false;
            }
        }

        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            PropertyAdapterBase propertyAdapter;

            // The checkbox adapter is only added if no adapter with that name exists yet, which
            // keeps repeated calls from adding it twice.
            if (this[UseNameInDeviceControllerLabelCheckbox] == null)
            {
                propertyAdapter =
                    CreateThinPropertyAdapter(
                        UseNameInDeviceControllerLabelCheckbox,
                        typeof(bool),
                        GetHandlerUseNameInDeviceController,
                        SetHandlerUseNameInDeviceController,
                        null);
                propertyAdapter.DescriptionProvider = IOSystemDescriptionProvider;
                propertyContainer.Add(propertyAdapter);
            }

            // The tailoring helper adds the feature checkbox using this controller's adapter
            // factory and description provider, so it gets the same naming and undo texts as the
            // other controls.
            m_AddressTailorGUICentral.AddFeatureEnabledPropertyAdapter(propertyContainer, PnIoAddressTailoringCheckbox, this.m_AddressTailorBLService, this.CreateThinPropertyAdapter, IOSystemDescriptionProvider);

            propertyAdapter = CreateIoControllerNamePropertyAdapter();
            propertyContainer.Add(propertyAdapter);
            
            propertyAdapter = CreateNamePropertyAdapter();
            propertyContainer.Add(propertyAdapter);

            // The number adapter's choices are the service's list of available position numbers,
            // read once when the adapter is created.
            propertyAdapter = CreatePositionNumberPropertyAdapter();

            var availableNumbers = this.m_IOSystemBLService.GetBLProperty<List<NamedValue>>("AvailabePositionNumbers").PropertyValue;
            propertyAdapter.NamedValues = availableNumbers;
            propertyContainer.Add(propertyAdapter);

            // The WLAN field exists only when a linked dialog id was given; its values pass
            // through SecondLevelValidationWlanParam before they are written.
            if (this.m_IWlanPbLinkDialogId != null)
            {
                propertyAdapter =
                    CreateThinPropertyAdapter(
                        WlanParamTextBox,
                        typeof(int),
                        GetHandlerWlanParam,
                        SetHandlerWlanParam,
                        null);
                (propertyAdapter as ThinPropertyAdapter).PropertyValidationValidateValue =
                    SecondLevelValidationWlanParam;
                propertyAdapter.DescriptionProvider = IOSystemDescriptionProvider;
                propertyContainer.Add(propertyAdapter);
            }

            if (this.m_IsHardwareIdentifierNecessary)
            {
                // No set handler is passed, so the hardware identifier can only be displayed.
                propertyAdapter =
                    CreateThinPropertyAdapter(
                        HardwareIdentifierTextBox,
                        typeof(int),
                        GetHandlerHardwareIdentifier,
                        null,
                        null);
                propertyAdapter.DescriptionProvider = IOSystemDescriptionProvider;
                propertyContainer.Add(propertyAdapter);
            }
        }

        /// <summary>
        /// The position number adapter uses SecondLevelValidationIOSystemNumber, which checks for
        /// duplicates and for an empty list of available numbers.
        /// </summary>
        internal PropertyAdapterBase CreatePositionNumberPropertyAdapter() 
        {
            PropertyAdapterBase propertyAdapter = this.CreateThinPropertyAdapter(this.NumberComboBox, typeof(int), this.GetHandlerPositionNumber, this.SetHandlerPositionNumber, null);
            propertyAdapter.DescriptionProvider = this.IOSystemDescriptionProvider;

            // The cast assumes CreateThinPropertyAdapter returns a ThinPropertyAdapter; if it did
            // not, the validation assignment below would throw a NullReferenceException.
            var thinPropertyAdapter = propertyAdapter as ThinPropertyAdapter;
            thinPropertyAdapter.PropertyValidationValidateValue = this.SecondLevelValidationIOSystemNumber;
            return thinPropertyAdapter;
        }

        /// <summary>
        /// Marked read-only with no setter and no description provider, because it only shows the
        /// name of the IO system's controller.
        /// </summary>
        internal PropertyAdapterBase CreateIoControllerNamePropertyAdapter()
        {
            var propertyAdapter = CreateThinPropertyAdapter(this.IOControllerNameTextBox, typeof (string), this.GetHandlerIOControllerName, null, null);
            propertyAdapter.ReadOnly = true;
            return propertyAdapter;
        }

        /// <summary>
        /// The name adapter checks entered names with SecondLevelValidationIOSystemName before
        /// SetHandlerName writes them.
        /// </summary>
        internal PropertyAdapterBase CreateNamePropertyAdapter()
        {
            var propertyAdapter = CreateThinPropertyAdapter(this.NameTextBox, typeof (string), this.GetHandlerName, this.SetHandlerName, null);
            ((ThinPropertyAdapter) propertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationIOSystemName;
            propertyAdapter.DescriptionProvider = this.IOSystemDescriptionProvider;
            
            return propertyAdapter;
        }

        private void IOSystemDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command,
            out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            // Without a command there is no undo entry to describe, so plain "default" texts are
            // returned.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            // Format arguments for the "Undo_Modify" text: slot 0 is the heading of the changed
            // field, slot 1 the IO system heading, slot 2 the IO system's current name. Slot 0 is
            // filled in per branch below.
            var param = new object[3];
            param[1] = new MultiLanguageString("Heading_IOSystem", typeof(PNFunctions));
            param[2] = this.ConfigObject.GetName();

            // The adapter's name is compared with the same prefixed and suffixed names used to
            // create it; adapters that match none of these (such as the hardware identifier) fall
            // through to the default texts.
            if (propertyAdapter.PropertyName == this.NameTextBox)
            {
                param[0] = new MultiLanguageString("Heading_Name", typeof(PNFunctions));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.NumberComboBox)
            {
                param[0] = new MultiLanguageString("Heading_Number", typeof(PNFunctions));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.UseNameInDeviceControllerLabelCheckbox)
            {
                param[0] = new MultiLanguageString("Heading_UseNameInDeviceController", typeof(PNFunctions));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.WlanParamTextBox)
            {
                param[0] = new MultiLanguageString("Heading_WlanParamLabel", typeof(PNFunctions));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.PnIoAddressTailoringCheckbox)
            {
                param[0] = new MultiLanguageString("Heading_PnIoAddressTailoring", typeof(PNFunctions));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), param);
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

        protected override void OnDialogDestroy()
        {
            // The base teardown runs first and Dispose runs after it; the m_IsDisposed flag makes
            // a later explicit Dispose call do nothing.
            base.OnDialogDestroy();
            this.Dispose();
        }

        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);

            XmlNode hierarchyNode = targetNode.SelectSingleNode("TreeHierarchy");
            // The first TreeNode under TreeHierarchy is taken as the IO system container; all
            // section nodes handled below are its children.
            XmlNode ioSystemContainerNode = hierarchyNode.SelectSingleNode("TreeNode");

            // The linked dialog's tree node is appended before the children are selected, so it is
            // included in the list below and gets prefixed or moved along with the other sections.
            this.AddIWlanXMLSections(targetNode, ioSystemContainerNode);

            XmlNodeList xmlNodeList = ioSystemContainerNode.SelectNodes("TreeNode");

            if (this.SubnetIsThePvcHost)
            {
                string escapedControllerNamePrefix = GeneralUtilities.EscapePath(this.ControllerNamePrefix);
                // The nodeID uses the escaped prefix, while accessibleName and linkPage below use
                // the raw prefix; both get the position number as suffix.
                Utility.AddPrefixAndSuffixToXmlAttribute(ioSystemContainerNode, escapedControllerNamePrefix, "nodeID", this.IoSystemNrSuffix);
                Utility.AddPrefixAndSuffixToXmlAttribute(ioSystemContainerNode, this.ControllerNamePrefix, "accessibleName", this.IoSystemNrSuffix);

                // Put the IO System Name with Prefix as well to Device Tree
                ioSystemContainerNode.Attributes["text"].Value = string.Format("{0}.{1} ({2})", this.ControllerName, this.ConfigObject.GetName().RemoveInvalidXmlChars(), this.IoSystemNrSuffix);

                // In host mode, the hardware identifier section is dropped unless it is needed,
                // and every other section gets unique nodeID, accessibleName and linkPage values.
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    if (!this.m_IsHardwareIdentifierNecessary && xmlNode.Attributes["nodeID"].Value.Equals("sec_HardwareIdentifierHeader"))
                    {
                        ioSystemContainerNode.RemoveChild(xmlNode);
                    }
                    else
                    {
                        Utility.AddPrefixAndSuffixToXmlAttribute(xmlNode, escapedControllerNamePrefix, "nodeID", this.IoSystemNrSuffix);
                        Utility.AddPrefixAndSuffixToXmlAttribute(xmlNode, this.ControllerNamePrefix, "accessibleName", this.IoSystemNrSuffix);
                        Utility.AddPrefixAndSuffixToXmlAttribute(xmlNode, this.ControllerNamePrefix, "linkPage", this.IoSystemNrSuffix);
                    }
                }

                XmlNodeList pageNodes = targetNode.SelectNodes("Page");

                // Pages are renamed and their controls prefixed only in host mode; this pass also
                // fills m_clientCallbacks, which GetClientCallbacks uses.
                this.MakePropertyPageDescUnique(pageNodes);
            }
            else
            {
                // Remove container
                hierarchyNode.RemoveChild(ioSystemContainerNode);
                // The container is detached and its section nodes are appended straight under
                // TreeHierarchy, which moves them up one level. The hardware identifier section is
                // left out when it is not needed.
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    if (this.m_IsHardwareIdentifierNecessary || !xmlNode.Attributes["nodeID"].Value.Equals("sec_HardwareIdentifierHeader"))
                    {
                        hierarchyNode.AppendChild(xmlNode);
                    }
                }
            }

            // The header id is built like the rewritten nodeID, so it matches in host mode and is
            // just "sec_IOSystemGeneralHeader" otherwise; the helper removes the tailoring
            // checkbox when the feature is not supported.
            this.m_AddressTailorGUICentral.RemoveAddressTailorCheckBoxIfNotSupported(
                targetNode,
                this.ControllerNamePrefix + "sec_IOSystemGeneralHeader" + this.IoSystemNrSuffix,
                this.PnIoAddressTailoringCheckbox);
        }

        private void AddIWlanXMLSections(XmlNode targetNode, XmlNode ioSystemContainerNode)
        {
            if (this.m_IWlanPbLinkDialogId != null)
            {
                // The linked dialog's XML belongs to a different document, so its nodes are
                // deep-copied with ImportNode before they are appended; appending them directly
                // would throw.
                var dialogNode = this.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetDialog(this.m_IWlanPbLinkDialogId);

                var linkPageHierarchyNode = dialogNode.SelectSingleNode("TreeHierarchy");
                // Only the first tree node of the linked hierarchy is taken and added as a child
                // of the IO system container.
                var linkPageContainerNode = ioSystemContainerNode.OwnerDocument.ImportNode(linkPageHierarchyNode.FirstChild, true);
                ioSystemContainerNode.AppendChild(linkPageContainerNode);

                // Only the first Page of the linked dialog is copied and appended next to this
                // template's own pages.
                var linkPage = dialogNode.SelectSingleNode("Page");
                var linkPagePropertyNode = targetNode.OwnerDocument.ImportNode(linkPage, true);
                targetNode.AppendChild(linkPagePropertyNode);
            }
        }

        private void MakePropertyPageDescUnique(XmlNodeList pageNodes)
        {
            // Merge all control ids for all tab cards. There can be more than 1 tab card with same description.
            foreach (XmlNode page in pageNodes)
            {
                // Each page name gets the prefix and suffix so that it matches the linkPage values
                // rewritten on the tree nodes.
                Utility.AddPrefixAndSuffixToXmlAttribute(page, this.ControllerNamePrefix, "name", this.IoSystemNrSuffix);

                foreach (XmlNode section in page.SelectNodes("Section"))
                {
                    foreach (XmlNode controlUnit in section.SelectNodes("ControlUnit"))
                    {
                        foreach (XmlNode control in controlUnit.SelectNodes("Control"))
                        {
                            this.MakeControlNodeUnique(control);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites one control so that its ids match the prefixed adapter names and callback keys.
        /// </summary>
        private void MakeControlNodeUnique(XmlNode control)
        {
            Utility.AddPrefixAndSuffixToXmlAttribute(control, this.ControllerNamePrefix, "controlId", this.IoSystemNrSuffix);
            if (control.Attributes["targetID"] != null)
            {
                Utility.AddPrefixAndSuffixToXmlAttribute(control, this.ControllerNamePrefix, "targetID", this.IoSystemNrSuffix);
                // The targetID is recorded after it has been prefixed, so the callback key matches
                // the id the control now carries.
                this.m_clientCallbacks.Add(control.Attributes["targetID"].InnerText);
            }

            foreach (XmlNode propertyNode in control.SelectNodes("Properties"))
            {
                XmlAttribute attribute = propertyNode.Attributes["name"];
                // Only properties named "Tag" have their value prefixed; other properties keep
                // their values unchanged.
                if (attribute != null && attribute.Value == "Tag")
                {
                    Utility.AddPrefixAndSuffixToXmlAttribute(propertyNode, this.ControllerNamePrefix, "value", this.IoSystemNrSuffix);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return right away, so disposing from both OnDialogDestroy and an
            // explicit Dispose is harmless.
            if (m_IsDisposed)
                return;

            if (disposing)
            {
                if (this.m_AddressTailorBLService != null)
                {
                    // The handler is removed while the tailoring service is still usable, before
                    // the services are disposed below.
                    this.m_AddressTailorBLService.GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyChanged -= OnAddressTailorBLP_PropertyChanged;
                }

                if (this.m_IOSystemBLService != null)
                {
                    // The tailoring service is disposed and cleared only inside this block, that
                    // is, only when the IO system service was still present.
                    this.m_IOSystemBLService.Dispose();
                    this.m_IOSystemBLService = null;
                    this.m_AddressTailorBLService?.Dispose();
                    this.m_AddressTailorBLService = null;
                }

                // Dropping the container releases the navigation button that InitializeGotoButton
                // set up.
                this.m_NavigateToIOControllerGraphicsContainer?.Dispose();
                this.m_NavigateToIOControllerGraphicsContainer = null;

                if (this.m_ViewContext != null)
                {
                    this.m_ViewContext = null;
                }
            }

            m_IsDisposed = true;
        }

        private void InitializeGotoButton(Control control)
        {
            // Only a GraphicsContainer receives the image, click handler and tooltip; any other
            // control is stored as null and left unchanged.
            this.m_NavigateToIOControllerGraphicsContainer = control as GraphicsContainer;
            if (this.m_NavigateToIOControllerGraphicsContainer != null)
            {
                this.m_NavigateToIOControllerGraphicsContainer.Image = new Bitmap(PNFunctions.ICO_PE_Goto);
                this.m_NavigateToIOControllerGraphicsContainer.Click += this.OnNavigateIOSystemSettingsButtonPressed;
                this.AddToolTipToNavigationButton();
            }
        }

        private void AddToolTipToNavigationButton()
        {
            var shortDescription = string.Empty;
            
            // The tooltip shows the localized navigation text with an empty short description.
            var tooltip = new ToolTipInfo(new MultiLanguageString("Tooltip_NavigateToIoControllerOfIOsystem", typeof(PNFunctions)).ToString(), shortDescription);
            tooltip.SetToolTip(m_NavigateToIOControllerGraphicsContainer);
        }

        private void OnNavigateIOSystemSettingsButtonPressed(object sender, EventArgs e)
        {
            // Does nothing if the IO system currently has no controller.
            IConfigObject controller = this.ConfigObject.GetControllerOfIOSystem();
            if (controller == null)
            {
                return;
            }

            // Jumps to the controller's general section, passing the view context stored at
            // construction (null when the shorter constructor was used).
            GeneralUtilities.GotoSection(controller.ConfigObject.CoreObject, "sec_GeneralHeader", string.Empty, m_ViewContext, "LogicalNet", "Siemens.Simatic.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager");
        }

        private void OnAddressTailorBLP_PropertyChanged(IBLProperty<bool> ATEnabledBLP, BLPropertyChangedEventArgs<bool> args)
        {
            // Turning tailoring on disables the checkbox and revalidates it so that its error
            // state is recomputed; turning it off only enables it again.
            if (ATEnabledBLP.PropertyValue)
            {
                this[UseNameInDeviceControllerLabelCheckbox].Enable = false;
                this[UseNameInDeviceControllerLabelCheckbox].ReValidate();
            }
            else
            {
                this[UseNameInDeviceControllerLabelCheckbox].Enable = true;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no controller. Unlike ControllerName, the result
        /// is neither cached nor stripped of invalid XML characters.
        /// </summary>
        private string GetNameOfControllerFromIOSystem(IConfigBase ioSystem)
        {
            var strController = string.Empty;
            IConfigObject controller = ioSystem.GetControllerOfIOSystem();
            if (controller != null)
            {
                strController = controller.GetName();
            }

            return strController;
        }

        private string GetHandlerIOControllerName(PropertyAdapterBase adapter)
        {
            return this.GetNameOfControllerFromIOSystem(this.ConfigObject);
        }

        private void SetHandlerName(PropertyAdapterBase adapter, object propertyValue)
        {
            // The entered value is written as text. In host mode the whole view is then refreshed,
            // because the IO system name also appears in the tree text built in
            // PrepareXmlTemplate.
            this.m_IOSystemBLService.GetBLProperty<string>("Name").PropertyValue = propertyValue.ToString();
            if (this.SubnetIsThePvcHost)
            {
                (this.PvcWrapper as IPropertyViewUpdate).UpdatePropertyView();
            }
        }

        private string GetHandlerName(PropertyAdapterBase adapter)
        {
            return this.m_IOSystemBLService.GetBLProperty<string>("Name").PropertyValue;
        }

        private void SetHandlerPositionNumber(PropertyAdapterBase adapter, object propertyValue)
        {
            // Host mode refreshes the view after the write, because IoSystemNrSuffix and therefore
            // every derived id and the tree text depend on the position number.
            this.m_IOSystemBLService.GetBLProperty<int>("PositionNumber").PropertyValue = Convert.ToInt32(propertyValue);
            if (this.SubnetIsThePvcHost)
            {
                (this.PvcWrapper as IPropertyViewUpdate).UpdatePropertyView();
            }
        }

        private object GetHandlerPositionNumber(PropertyAdapterBase adapter)
        {
            return this.m_IOSystemBLService.GetBLProperty<int>("PositionNumber").PropertyValue;
        }

        private void SetHandlerUseNameInDeviceController(PropertyAdapterBase adapter, object propertyValue)
        {
            // Unlike the name and number setters, this write always refreshes the view, whatever
            // SubnetIsThePvcHost is.
            bool doUse = Convert.ToBoolean(propertyValue);
            this.m_IOSystemBLService.GetBLProperty<bool>("UseNameInDeviceController").PropertyValue = doUse;
            (this.PvcWrapper as IPropertyViewUpdate).UpdatePropertyView();
        }

        private object GetHandlerUseNameInDeviceController(PropertyAdapterBase adapter)
        {
            return this.m_IOSystemBLService.GetBLProperty<bool>("UseNameInDeviceController").PropertyValue;
        }

        private object GetHandlerHardwareIdentifier(PropertyAdapterBase adapter)
        {
            return this.m_IOSystemBLService.GetBLProperty<uint>("HardwareIdentifier").PropertyValue;
        }

        private object GetHandlerWlanParam(PropertyAdapterBase adapter)
        {
            // Read through GetProperty with a fresh access code rather than through PropertyValue,
            // which the setter below uses.
            return this.m_IOSystemBLService.GetBLProperty<int>("PnMaxNumberWlanlinksPerSegment").GetProperty(new AttributeAccessCode());
        }

        private void SetHandlerWlanParam(PropertyAdapterBase adapter, object propertyValue)
        {
            this.m_IOSystemBLService.GetBLProperty<int>("PnMaxNumberWlanlinksPerSegment").PropertyValue = Convert.ToInt32(propertyValue);
        }

        private bool SecondLevelValidationIOSystemName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            bool result = true;
            // The service reports a check result for the entered text; only the two length results
            // below reject it, and every other result passes.
            switch (this.m_IOSystemBLService.GetBLProperty<string, IOSystemBLC.NameBLPCheck>("Name").Validate(inputValue.ToString()))
            {
                case IOSystemBLC.NameBLPCheck.DnsConvertedIoSystemNameExceededMaxLength:
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = Utility.GetResourceString("Msg_DnsConvert_IOSystemNameLengthExceeded");
                        result = false;
                        break;
                    }

                case IOSystemBLC.NameBLPCheck.IoSystemNameExceededMaxLength:
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = Utility.GetResourceString("Msg_IOSystemNameLengthExceeded");
                        result = false;
                        break;
                    }
            }

            return result;
        }

        private bool SecondLevelValidationWlanParam(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The input is converted to int before it is checked; only OutOfBorders rejects it,
            // and the error text is formatted with the bounds 1 and 256.
            int maxNumOfWlanLinks = Convert.ToInt32(inputValue);
            if (this.m_IOSystemBLService.GetBLProperty<int, IOSystemBLC.WlanBLPCheck>("PnMaxNumberWlanlinksPerSegment").Validate(maxNumOfWlanLinks) == IOSystemBLC.WlanBLPCheck.OutOfBorders)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = String.Format(new MultiLanguageString("PnMaxNumberWlanlinksPerSegmentOutsideRange", typeof(PNFunctions)).ToString(), 1, 256);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validation Function for the position number of the IO-System
        /// </summary>
        /// <param name="inputValue">New value to check</param>
        /// <param name="typeContext">(not used)</param>
        /// <param name="cultureInfo">(not used)</param>
        /// <param name="errorInfo">ErrorInfo object</param>
        /// <returns>false if invalid</returns>
        private bool SecondLevelValidationIOSystemNumber(object inputValue, ITypeDescriptorContext typeContext,
    CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var duplicatedValue = this.m_IOSystemBLService.GetBLProperty<int, IOSystemBLC.PositionNumberCheck>("DuplicatedPositionNumber");
            var availableValues = this.m_IOSystemBLService.GetBLProperty<List<NamedValue>>("AvailabePositionNumbers");

            // A missing or empty list of available numbers is rejected before the duplicate check,
            // which also ensures that values.First() below has an element to return.
            if (availableValues == null || availableValues.PropertyValue == null || availableValues.PropertyValue.Count == 0)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = String.Format(new MultiLanguageString("Msg_NoMoreAvailableIOSystemNumbers", typeof(PNFunctions)).ToString());
                return false;
            }

            var values = availableValues.PropertyValue;
            // inputValue is unboxed directly to int, so it must arrive as a boxed int. A duplicate
            // is reported with the entered number and the first available number, e.g. "100" taken
            // with 101 first free gives the arguments 100 and 101.
            if (duplicatedValue?.Validate((int) inputValue) == IOSystemBLC.PositionNumberCheck.DuplicatedPositionNumber)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = String.Format(new MultiLanguageString("Msg_DuplicatedIOSystemNumber", typeof(PNFunctions)).ToString(), (int)inputValue, values.First());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives other classes in the assembly a way to run the protected adapter creation on a
        /// container they supply.
        /// </summary>
        internal void CreatePropertyAdaptersIOSystem(ConfigPropertyContainer propertyContainer)
        {
            this.CreatePropertyAdapters(propertyContainer);
        }
    }
}
