/*
 * Drives the port options pages of a property view for a single port object. It trims the page XML
 * to the sections that apply, creates thin property adapters that bind checkboxes and the
 * medium-duplex combo box to port attributes, and sets each control's enable and read-only state
 * from the port and its interface. Every control ID is the core ID followed by a fixed suffix, so
 * each port's controls get distinct IDs. The duplex, auto-negotiation and link state setters also
 * copy their change to partner ports through SyncronisationMethod and log feedback.
 * OnDialogInitialized subscribes OnPortObjectChanged to the port's change events, and
 * OnDialogDestroy removes it again through Dispose.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// Lives from construction until OnDialogDestroy. The control IDs built in the constructor are
    /// valid until Dispose sets them to null. ConfigObject is the port, its interface is found
    /// through NavigationUtilities, and the interface's sync domain is cached for the SLC counter
    /// updates after activation and duplex changes.
    /// </summary>
    public class PnBasicPortOptionsPVC : PropertyViewControllerBase, IDisposable
    {
        /// <summary>
        /// Medium-duplex value for automatic settings. With it, the auto-negotiation checkbox is
        /// kept read-only, and a partner mismatch is reported only as Info instead of Warning.
        /// Several checks compare against the literal 8U, which is the same value.
        /// </summary>
        private const int m_IdPortAutomaticSettings = 8;
        /// <summary>
        /// Medium-duplex value added as an extra combo box entry when the descriptor's enumerated
        /// list lacks it and the frame class check sets m_IsRtClass3andNoFullDuplex.
        /// InitializeConnectionSection compares against the same value as the literal 16U.
        /// </summary>
        private const int m_Id100_Mbit_Fullduplex = 16;
        /// <summary>
        /// Written by InitializeMediumDuplexValues and GetHandlerMediumDuplexComboBox. It becomes
        /// true when the enumerated values contain no 16 and the first IO connector's
        /// PnIoFrameClass is 3. It is only rewritten when 16 is absent and IO connectors exist;
        /// otherwise it keeps its previous value.
        /// </summary>
        private bool m_IsRtClass3andNoFullDuplex;
        /// <summary>
        /// Prefix for every control ID, for the section names matched in
        /// ConstructXmlDialogContainingNode and for the node attributes rewritten in FillNodeInfo.
        /// Dispose sets it to null.
        /// </summary>
        private string m_CoreId = string.Empty;
        /// <summary>
        /// Read once in CreatePropertyAdaptersPortOptions. When false, InitializeActivateSection
        /// disables the activate checkbox. When true, a deactivated port shows an empty
        /// medium-duplex combo box.
        /// </summary>
        private bool m_PortDeactivationCapability;
        /// <summary>
        /// Taken from the view context in the constructor; SyncronisationMethod uses its DlcManager
        /// to load the feedback service.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Backing set for AddedPDEVRelevantControls, filled by TryAddPropertyAdapter.
        /// </summary>
        private HashSet<string> m_Controls;
        /// <summary>
        /// Set just before this controller writes an attribute. The next CheckForAutoNegotiation
        /// call, which the change handler makes for link state and duplex changes, then only clears
        /// the flag and leaves the read-only state alone.
        /// </summary>
        private bool m_SkipCheckForAutoNegotiation = false;
        /// <summary>
        /// Control IDs, each built in the constructor as core ID plus suffix; for example, core ID
        /// "P1" gives "P1ActivateCheckBox". They name the adapters and key every this[...] lookup.
        /// </summary>
        private string m_IdActivateCheckBox;
        private string m_IdMediumDuplexLabel;
        private string m_IdMediumDuplexComboBox;
        private string m_IdAutoNegotiationCheckBox;
        private string m_IdLinkStateDiagnosisCheckBox;
        /// <summary>
        /// Refreshed from PnLinkStateDiagnosisCapability on each InitializeConnectionSection. A
        /// value above zero makes SetHandlerMediumDuplexComboBox switch link state diagnosis on for
        /// this port, and for partners that are capable too.
        /// </summary>
        private uint m_LinkStateDiagnosisCapability;
        private string m_IdEndOfLifeListRegistrationCheckBox;
        private string m_IdEndOfTopologyDetectionCheckBox;
        private string m_IdPnPortSFPThresholdMonActiveCheckBox;
        private string m_IdPnPortSFPTxFaultMonActiveCheckBox;
        private string m_IdPnPortSFPRxLossMonActiveCheckBox;
        /// <summary>
        /// Sync domain of the port's interface, looked up once in the constructor; it stays null if
        /// the port has no interface. When present, the activate and medium-duplex setters raise
        /// the SLC counters of its address containers after writing.
        /// </summary>
        private IConfigBase m_SyncDomain = null;
        /// <summary>
        /// Cache for SupportsPnLinkStateDiagnostics. It is null until the first call and keeps its
        /// value for the rest of the controller's life.
        /// </summary>
        private bool? m_SupportsPnLinkStateDiagnostics = null;

        /// <summary>
        /// Returns null once Dispose has run.
        /// </summary>
        internal string CoreId
        {
            get
            {
                return this.m_CoreId;
            }
        }

        /// <summary>
        /// Holds the ID of every adapter that TryAddPropertyAdapter added successfully, including
        /// adapters added by derived classes. SetEnableOfPDEVControls switches all of them, not
        /// only PDEV-specific ones.
        /// </summary>
        protected HashSet<string> AddedPDEVRelevantControls
        {
            get
            {
                // Created lazily, so derived classes can add IDs before or after this class does.
                if (this.m_Controls == null)
                {
                    this.m_Controls = new HashSet<string>();
                }
                return this.m_Controls;
            }
        }

        /// <summary>
        /// Representing the controller for the port options dialog where each dialog control's logic is specified.
        /// </summary>
        public PnBasicPortOptionsPVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(configObject, coreId, "PN_Port_Dialog", treeAnchors)
        {
            // The working context comes from this provider and is needed later to load the
            // feedback service for partner port messages.
            if (viewContext == null)
                throw new ArgumentNullException(nameof(viewContext));
            this.m_WorkingContext = (IWorkingContext)viewContext.GetService(typeof(IWorkingContext));
            this.m_CoreId = coreId;
            // The same prefixed names must appear in the page XML, because
            // ConstructXmlDialogContainingNode matches sections by core ID plus section name, e.g.
            // "P1sec_Connection".
            this.m_IdActivateCheckBox = string.Format("{0}ActivateCheckBox", (object)this.m_CoreId);
            this.m_IdMediumDuplexLabel = string.Format("{0}MediumDuplexLabel", (object)this.m_CoreId);
            this.m_IdMediumDuplexComboBox = string.Format("{0}MediumDuplexComboBox", (object)this.m_CoreId);
            this.m_IdAutoNegotiationCheckBox = string.Format("{0}AutoNegotiationCheckBox", (object)this.m_CoreId);
            this.m_IdLinkStateDiagnosisCheckBox = string.Format("{0}LinkStateDiagnosisCheckBox", (object)this.m_CoreId);
            this.m_IdEndOfTopologyDetectionCheckBox = string.Format("{0}EndOfTopologyDetectionCheckBox", (object)this.m_CoreId);
            this.m_IdEndOfLifeListRegistrationCheckBox = string.Format("{0}EndOfLifeListRegistrationCheckBox", (object)this.m_CoreId);
            this.m_IdPnPortSFPThresholdMonActiveCheckBox = string.Format("{0}PnPortSFPThresholdMonActiveCheckBox", (object)this.m_CoreId);
            this.m_IdPnPortSFPTxFaultMonActiveCheckBox = string.Format("{0}PnPortSFPTxFaultMonActiveCheckBox", (object)this.m_CoreId);
            this.m_IdPnPortSFPRxLossMonActiveCheckBox = string.Format("{0}PnPortSFPRxLossMonActiveCheckBox", (object)this.m_CoreId);
            // If the port has no interface, m_SyncDomain stays null and the setters skip the SLC
            // counter update.
            IConfigBase iConfigObject = NavigationUtilities.GetInterfaceOfPort((IConfigObject)configObject);
            if (iConfigObject != null)
            {
                this.m_SyncDomain = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)iConfigObject);
            }
        }

        /// <summary>
        /// Standard dispose pattern; the real work is in the virtual Dispose(bool) so derived
        /// classes can extend it.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Tree node ID that FillNodeInfo looks for under the PNPortOptionsMenu anchor. Derived
        /// classes can override it to use another section. OnRequestPropertyPageContent accepts
        /// this ID and sec_PortOptionsHeader.
        /// </summary>
        protected virtual string PortOptionsSection
        {
            get
            {
                return "sec_PortOptionsWithoutPDEVHeader";
            }
        }

        #region Controller Event Handler

        /// <summary>
        /// Event handler for port object change.
        /// </summary>
        private void OnPortObjectChanged(object sender, ConfigObjectEventArgs args)
        {
            // Only attribute-change events are handled; other event kinds return at once.
            ObjectChangedEventArgs objectChangedEventArgs = args as ObjectChangedEventArgs;
            if (objectChangedEventArgs == null)
                return;
            // Special case: Undo/Redo
            if (args.CreatedDuringUndo)
            {
                // For undo or redo events, each changed attribute only refreshes its own control
                // so it shows the restored value. The setters, partner synchronisation and
                // auto-negotiation checks are not rerun in this branch.
                switch (objectChangedEventArgs.Attribute)
                {
                    // Deactivation decides which sections exist in
                    // ConstructXmlDialogContainingNode, so the whole view is rebuilt instead of
                    // one control.
                    case "PnPortDeactivated":
                        if (this.PvcWrapper != null)
                            this.PvcWrapper.UpdatePropertyView();
                        break;

                    case "PnLinkStateDiagnosis":
                        this.RefreshControl(this.m_IdLinkStateDiagnosisCheckBox);
                        break;

                    case "PnPortAutoNegotiation":
                        this.RefreshControl(this.m_IdAutoNegotiationCheckBox);
                        break;

                    case "PnPTPBoundary":
                        this.RefreshControl(this.m_IdEndOfTopologyDetectionCheckBox);
                        break;

                    case "PnDCPBoundary":
                        this.RefreshControl(this.m_IdEndOfLifeListRegistrationCheckBox);
                        break;

                    // The connection section's enablement depends on the duplex value, so after
                    // the combo box refresh it is recomputed with the current deactivation state.
                    case "PnEthernetMediumDuplex":
                        this.RefreshControl(this.m_IdMediumDuplexComboBox);
                        if (ConfigObject != null && this.PvcWrapper != null)
                        {
                            bool portDeactivated = PortUtility.IsPortDeactivated(this.ConfigObject);
                            this.InitializeConnectionSection(portDeactivated);
                        }
                        break;

                    case "PnPortSFPThresholdMonActive":
                        this.RefreshControl(this.m_IdPnPortSFPThresholdMonActiveCheckBox);
                        break;

                    case "PnPortSFPTxFaultMonActive":
                        this.RefreshControl(this.m_IdPnPortSFPTxFaultMonActiveCheckBox);
                        break;

                    case "PnPortSFPRxLossMonActive":
                        this.RefreshControl(this.m_IdPnPortSFPRxLossMonActiveCheckBox);
                        break;
                }
            }
            else
            {
                // Outside undo/redo, link state and duplex changes only adjust the
                // auto-negotiation read-only state. After this controller's own writes, the skip
                // flag turns that into a no-op once.
                switch (objectChangedEventArgs.Attribute)
                {
                    case "PnPortDeactivated":
                        if (this.PvcWrapper == null)
                            break;
                        this.PvcWrapper.UpdatePropertyView();
                        break;

                    case "PnLinkStateDiagnosis":
                        this.CheckForAutoNegotiation();
                        break;

                    case "PnEthernetMediumDuplex":
                        this.CheckForAutoNegotiation();
                        break;
                }
            }
        }

        /// <summary>
        /// Subscribes to the port's change events. The matching unsubscribe is in Dispose(bool),
        /// which OnDialogDestroy reaches.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            if (ConfigObject != null)
                this.ConfigObject.Events.ObjectChanged += new ConfigObjectEventHandler(this.OnPortObjectChanged);
            base.OnDialogInitialized();
        }

        /// <summary>
        /// Dispose runs first, so the change handler is detached and the control IDs are nulled
        /// before the base class tears down the dialog.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            this.Dispose();
            base.OnDialogDestroy();
        }

        /// <summary>
        /// Fill the node Information for specific controls stored in an XML tree.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // For the options menu anchor, the configured section node is taken from the dialog
            // XML. Its nodeID, linkPage and accessibleName are prefixed with the core ID; for
            // example, core ID "P1" turns sec_PortOptionsWithoutPDEVHeader into
            // "P1sec_PortOptionsWithoutPDEVHeader". Other anchors go to the base class.
            if (anchorId == "PNPortOptionsMenu")
            {
                XmlNode hierarchyNode = this.GetXmlTreeHierarchyNode(this.GetXmlDialogContainingNode()).SelectSingleNode(string.Format("TreeNode[@nodeID='{0}']", (object)this.PortOptionsSection));
                if (hierarchyNode != null)
                {
                    XmlAttribute xmlAttribute = hierarchyNode.Attributes["nodeID"];
                    if (xmlAttribute != null)
                        xmlAttribute.InnerText = this.m_CoreId + xmlAttribute.InnerText;
                    xmlAttribute = hierarchyNode.Attributes["linkPage"];
                    if (xmlAttribute != null)
                        xmlAttribute.InnerText = this.m_CoreId + xmlAttribute.InnerText;
                    xmlAttribute = hierarchyNode.Attributes["accessibleName"];
                    if (xmlAttribute != null)
                        xmlAttribute.InnerText = this.m_CoreId + xmlAttribute.InnerText;
                }
                // If the section node was not found, the returned info wraps null.
                return new RequestedNodeInfo(hierarchyNode);
            }
            return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        ///<summary>
        /// Passes the request for the page content on to the base class, but only for the port options sections.
        ///</summary>
        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            // Both arguments are required even though pages outside the port options are ignored.
            if (requestingTreeEntry == null)
                throw new ArgumentNullException(nameof(requestingTreeEntry));
            if (propertyContainer == null)
                throw new ArgumentNullException(nameof(propertyContainer));
            // Contains is used instead of equality because FillNodeInfo prefixed the node IDs with
            // the core ID. Any other page requested from this controller gets no content at all.
            if (requestingTreeEntry.ClientId.Contains("sec_PortOptionsHeader") || requestingTreeEntry.ClientId.Contains("sec_PortOptionsWithoutPDEVHeader"))
                base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);
        }

        #endregion Controller Event Handler

        #region XML operations

        ///<summary>
        /// Creates the `PropertyAdapters` for the port options before those of the base class.
        ///</summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // CreatePropertyAdaptersPortOptions ends with InitializePortOptions, which looks
            // controls up by ID. Running it first means the port option adapters and their
            // enablement are set before the base class adds its own adapters.
            this.CreatePropertyAdaptersPortOptions(propertyContainer);
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);
        }

        /// <summary>
        /// Prepare XML template for changing the content of some specific controls.
        /// The IDs of the controls are adapted to the core id of this port.
        /// </summary>
        /// <param name="targetNode"> The XML node which contains the desired child nodes for further processing.</param>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // The base template is prepared first; PnBasicPortInterconnectionPVC.PrepareXml then
            // adapts control IDs in the result to this port's core ID.
            base.PrepareXmlTemplate(targetNode);
            PnBasicPortInterconnectionPVC.PrepareXml(targetNode, this.m_CoreId);
        }

        /// <summary>
        /// This method construct the XML for dialog container and sections. For each subsection
        /// in the property views, certain changes were made - if certain conditions were met, the
        /// respective subsection was removed.
        /// </summary>
        /// <param name="pageName"> Name of the desired property view.</param>
        /// <returns> The XML node with the specific to the requirements changes. </returns>
        protected override XmlNode ConstructXmlDialogContainingNode(string pageName)
        {
            // Returns only the Page element named pageName, not the whole container. Sections are
            // then matched by their core-ID-prefixed name attribute.
            XmlNode ownerDocument = base.ConstructXmlDialogContainingNode(pageName).SelectSingleNode(string.Format("//Page[@name='{0}']", (object)pageName));
            // Sections to drop are collected first and removed after the loops, because removing
            // children while enumerating ChildNodes would disturb the enumeration.
            List<XmlNode> xmlNodeList = new List<XmlNode>();
            // A deactivated port loses its connection, limitations and SFP diagnostics sections.
            if (PortUtility.IsPortDeactivated(this.ConfigObject))
            {
                foreach (XmlNode childNode in ownerDocument.ChildNodes)
                {
                    if (childNode.Attributes != null && childNode.Name == "Section" && (childNode.Attributes["name"].Value == string.Format("{0}{1}", (object)this.m_CoreId, (object)"sec_Connection") || childNode.Attributes["name"].Value == string.Format("{0}{1}", (object)this.m_CoreId, (object)"sec_Limitations") || childNode.Attributes["name"].Value == string.Format("{0}{1}", (object)this.m_CoreId, (object)"sec_SFPDiagnosticsOptions")))
                        xmlNodeList.Add(childNode);
                }
            }
            // Limitations are also dropped when the port has no interface, the interface is not
            // PDEV, or HasSupportedBoundary is false. The Contains check keeps a node that the
            // deactivation rule already listed from being added twice, since RemoveChild on an
            // already removed node would throw.
            IConfigBase iConfigObject = NavigationUtilities.GetInterfaceOfPort((IConfigObject)this.ConfigObject);
            if (iConfigObject == null || !Utility.IsPdevInterface(iConfigObject) || !this.HasSupportedBoundary())
            {
                foreach (XmlNode childNode in ownerDocument.ChildNodes)
                {
                    if (childNode.Attributes != null && childNode.Name == "Section" && (childNode.Attributes["name"].Value == string.Format("{0}{1}", (object)this.m_CoreId, (object)"sec_Limitations") && !xmlNodeList.Contains(childNode)))
                        xmlNodeList.Add(childNode);
                }
            }
            // SFP diagnostics options are dropped when the port does not support SFP diagnosis,
            // again without listing a node twice.
            if (!PortUtility.IsSfpDiagnosisSupported(this.ConfigObject))
            {
                foreach (XmlNode childNode in ownerDocument.ChildNodes)
                {
                    if (childNode.Attributes != null && childNode.Name == "Section" && (childNode.Attributes["name"].Value == string.Format("{0}{1}", (object)this.m_CoreId, (object)"sec_SFPDiagnosticsOptions") && !xmlNodeList.Contains(childNode)))
                        xmlNodeList.Add(childNode);
                }
            }
            // Removal happens only here, after all three rules have been evaluated against the
            // unchanged children.
            if (xmlNodeList.Count > 0)
            {
                foreach (XmlNode oldChild in xmlNodeList)
                    ownerDocument.RemoveChild(oldChild);
            }
            return ownerDocument;
        }

        /// <summary>
        /// True when either the DCP or the PTP boundary is supported. Derived classes can change
        /// this to decide whether the limitations section is kept.
        /// </summary>
        protected virtual bool HasSupportedBoundary()
        {
            if (!PortUtility.IsPnDCPBoundarySupported(this.ConfigObject))
                return PortUtility.IsPnPTPBoundarySupported(this.ConfigObject);
            return true;
        }

        /// <summary>
        /// Reacts to both created and removed links, because the created flag is not examined.
        /// </summary>
        protected override void OnLinkChanged(IRelationInfo rel, bool created, ConfigObjectEventArgs args)
        {
            if (rel == null)
                throw new ArgumentNullException(nameof(rel));
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            // Only port-to-port links matter, since they can change whether a PTP boundary is
            // possible. The two boundary checkboxes are refreshed only when
            // InitializeLimitationsSection found both controls and returned true.
            if ((RelationId)rel.Id.Id == DeviceItemData.PortToPorts && this.InitializeLimitationsSection(PortUtility.IsPortDeactivated(this.ConfigObject)))
            {
                this.RefreshControl(this.m_IdEndOfTopologyDetectionCheckBox);
                this.RefreshControl(this.m_IdEndOfLifeListRegistrationCheckBox);
            }
        }

        #endregion XML operations

        #region Dispose

        /// <summary>
        /// Only the disposing path does anything; there is no finalizer in this class, so a false
        /// argument is a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Removing a new delegate works because delegates for the same method on the same
            // instance compare equal, so this detaches the handler added in OnDialogInitialized.
            if (this.ConfigObject != null)
                this.ConfigObject.Events.ObjectChanged -= new ConfigObjectEventHandler(this.OnPortObjectChanged);
            this.m_CoreId = (string)null;
            this.m_IdActivateCheckBox = (string)null;
            this.m_IdAutoNegotiationCheckBox = (string)null;
            this.m_IdEndOfLifeListRegistrationCheckBox = (string)null;
            this.m_IdEndOfTopologyDetectionCheckBox = (string)null;
            this.m_IdLinkStateDiagnosisCheckBox = (string)null;
            this.m_IdMediumDuplexComboBox = (string)null;
            this.m_IdMediumDuplexLabel = (string)null;
            this.m_WorkingContext = (IWorkingContext)null;
            this.m_SyncDomain = (IConfigBase)null;
            this.m_IdPnPortSFPThresholdMonActiveCheckBox = (string)null;
            this.m_IdPnPortSFPTxFaultMonActiveCheckBox = (string)null;
            this.m_IdPnPortSFPRxLossMonActiveCheckBox = (string)null;
        }

        #endregion Dispose

        #region PortOptions PropertyAdapter

        /// <summary>
        /// Creates the thin property adapters for the port options controls
        /// and adds them to the propertyContainer.
        /// </summary>
        /// <param name="propertyContainer"></param>
        internal void CreatePropertyAdaptersPortOptions(IConfigPropertyContainer propertyContainer)
        {
            // Adapters are created only when the container also implements IPropertyContainer.
            // Otherwise no adapter exists, and neither the deactivation capability nor
            // InitializePortOptions is evaluated.
            if (!(propertyContainer is IPropertyContainer))
                return;
            // Activate checkbox: its getter negates PnPortDeactivated, its setter rebuilds the
            // view, and the validator can refuse a change when the attribute cannot be read.
            ThinPropertyAdapter pa1 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdActivateCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerActivateCheckBox), new SetPropertyCallback(this.SetHandlerActivateCheckBox), (Func<MultiLanguageString>)null);
            pa1.PropertyValidationValidateValue = new ValidateValueCallback(this.SecondLevelValidationPnPortDeactivated);
            pa1.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa1, this.m_IdActivateCheckBox);

            // Read-only label with no setter. While the port is active, its getter also refills
            // the combo box's named values on every read.
            ThinPropertyAdapter pa2 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdMediumDuplexLabel, typeof(string), new GetPropertyCallback(this.GetHandlerMediumDuplexLabel), (SetPropertyCallback)null, (Func<MultiLanguageString>)null);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa2, this.m_IdMediumDuplexLabel);

            ThinPropertyAdapter pa3 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdMediumDuplexComboBox, typeof(string), new GetPropertyCallback(this.GetHandlerMediumDuplexComboBox), new SetPropertyCallback(this.SetHandlerMediumDuplexComboBox), (Func<MultiLanguageString>)null);
            pa3.PropertyValidationValidateValue = new ValidateValueCallback(this.SecondLevelValidationMediumDuplexComboBox);
            pa3.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa3, this.m_IdMediumDuplexComboBox);
            // Of the adapters here, only the combo box, auto-negotiation and link state adapters
            // register for attribute changes. The boundary and SFP checkboxes rely on the explicit
            // RefreshControl calls in OnPortObjectChanged and OnLinkChanged.
            this.RegisterForAttributeChange("PnEthernetMediumDuplex", (IPropertyAdapter)pa3);

            ThinPropertyAdapter pa4 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdAutoNegotiationCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerAutoNegotiationCheckBox), new SetPropertyCallback(this.SetHandlerAutoNegotiationCheckBox), (Func<MultiLanguageString>)null);
            pa4.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa4, this.m_IdAutoNegotiationCheckBox);
            this.RegisterForAttributeChange("PnPortAutoNegotiation", (IPropertyAdapter)pa4);

            ThinPropertyAdapter pa5 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdLinkStateDiagnosisCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerLinkStateDiagnosisCheckBox), new SetPropertyCallback(this.SetHandlerLinkStateDiagnosisCheckBox), (Func<MultiLanguageString>)null);
            pa5.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa5, this.m_IdLinkStateDiagnosisCheckBox);
            this.RegisterForAttributeChange("PnLinkStateDiagnosis", (IPropertyAdapter)pa5);

            // The two boundary checkboxes and the three SFP checkboxes have no validation
            // callback; their setters write the attribute directly.
            ThinPropertyAdapter pa6 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdEndOfTopologyDetectionCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerEndOfTopologyDetectionCheckBox), new SetPropertyCallback(this.SetHandlerEndOfTopologyDetectionCheckBox), (Func<MultiLanguageString>)null);
            pa6.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa6, this.m_IdEndOfTopologyDetectionCheckBox);

            ThinPropertyAdapter pa7 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdEndOfLifeListRegistrationCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerEndOfLifeListRegistrationCheckBox), new SetPropertyCallback(this.SetHandlerEndOfLifeListRegistrationCheckBox), (Func<MultiLanguageString>)null);
            pa7.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa7, this.m_IdEndOfLifeListRegistrationCheckBox);

            ThinPropertyAdapter pa8 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdPnPortSFPThresholdMonActiveCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerPnPortSFPThresholdMonActiveCheckBox), new SetPropertyCallback(this.SetHandlerPnPortSFPThresholdMonActiveCheckBox), (Func<MultiLanguageString>)null);
            pa8.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa8, this.m_IdPnPortSFPThresholdMonActiveCheckBox);

            ThinPropertyAdapter pa9 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdPnPortSFPTxFaultMonActiveCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerPnPortSFPTxFaultMonActiveCheckBox), new SetPropertyCallback(this.SetHandlerPnPortSFPTxFaultMonActiveCheckBox), (Func<MultiLanguageString>)null);
            pa9.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa9, this.m_IdPnPortSFPTxFaultMonActiveCheckBox);

            ThinPropertyAdapter pa10 = (ThinPropertyAdapter)this.CreateThinPropertyAdapter(this.m_IdPnPortSFPRxLossMonActiveCheckBox, typeof(bool), new GetPropertyCallback(this.GetHandlerPnPortSFPRxLossMonActiveCheckBox), new SetPropertyCallback(this.SetHandlerPnPortSFPRxLossMonActiveCheckBox), (Func<MultiLanguageString>)null);
            pa10.DescriptionProvider = new DescriptionProviderCallback(this.BasicPortOptionsDescriptionProvider);
            this.TryAddPropertyAdapter(propertyContainer, (IPropertyAdapter)pa10, this.m_IdPnPortSFPRxLossMonActiveCheckBox);

            // The capability must be known before InitializePortOptions, because
            // InitializeActivateSection and the combo box getter read it.
            this.m_PortDeactivationCapability = PortUtility.GetPortDeactivationCapability(this.ConfigObject);
            this.InitializePortOptions();
        }

        #region PortOption related Methods

        /// <summary>
        /// Handle the enablement of the controls on the port options pages.
        /// </summary>
        private void InitializePortOptions()
        {
            // Called once when the adapters are created, and again after the medium-duplex and
            // link state setters. Deactivation is read once and passed to each section, so all
            // sections see the same state.
            bool portDeactivated = PortUtility.IsPortDeactivated(this.ConfigObject);
            this.InitializeActivateSection();
            this.InitializeConnectionSection(portDeactivated);
            this.InitializeSFPDiagnosticsOptions(portDeactivated);
            IConfigBase portInterface = NavigationUtilities.GetInterfaceOfPort((IConfigObject)this.ConfigObject);
            // Without an interface, neither the limitations section nor the PDEV override runs.
            if (portInterface == null)
                return;
            // The limitations section is only handled for PDEV interfaces, which matches
            // ConstructXmlDialogContainingNode dropping it otherwise.
            if (Utility.IsPdevInterface((IConfigObject)portInterface))
            {
                this.InitializeLimitationsSection(portDeactivated);
            }
            // When IDeviceUtility.IsStandaloneDecPDEV holds, every control recorded by
            // TryAddPropertyAdapter is disabled last, overriding anything the earlier steps
            // enabled.
            if (IDeviceUtility.IsStandaloneDecPDEV(portInterface))
            {
                this.SetEnableOfPDEVControls(false);
            }
        }

        /// <summary>
        /// Handle the enablement of the ActivateCheckBox on the activate section
        /// </summary>
        private void InitializeActivateSection()
        {
            // Only ever disables; nothing here re-enables the checkbox once capability is present.
            if (!this.m_PortDeactivationCapability)
            {
                this[this.m_IdActivateCheckBox].Enable = false;
            }
        }

        /// <summary>
        /// Handle the enablement of the controls on the Connection section: MediumDuplexCombobox, AutoNegotiationCheckBox and LinkStateDiagnosisCheckbox
        /// </summary>
        /// <param name="portDeactivated">true if this port is deactivated</param>
        private void InitializeConnectionSection(bool portDeactivated)
        {
            // The link state capability is stored for SetHandlerMediumDuplexComboBox before any
            // other checks run.
            AttributeAccessCode accessCode1 = new AttributeAccessCode();
            this.m_LinkStateDiagnosisCapability = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", accessCode1, 0U);
            accessCode1.Reset();
            // If PnEthernetMediumDuplex cannot be read, the else branch disables all three
            // connection controls.
            uint anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", accessCode1, 0U);
            if (accessCode1.IsOkay)
            {
                accessCode1.Reset();
                // The value is discarded; afterwards accessCode1 only tells whether
                // PnPortAutoNegotiation can be read.
                this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", accessCode1, false);
                AttributeAccessCode accessCode2 = new AttributeAccessCode();
                // An okay accessCode2 means the PnFiberOptic attribute exists. The code treats
                // such a port as one where auto-negotiation is disabled outright.
                this.ConfigObject.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", accessCode2, 0UL);
                bool anyAttribute2 = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", new AttributeAccessCode(), false);
                // Auto-negotiation is fully enabled only when all of these hold: the attribute is
                // readable, link state diagnosis is on, the port is active, duplex is not 8, there
                // is no PnFiberOptic, and, when the frame class 3 flag is set, duplex is not 16.
                // For example, duplex 16 with the flag set falls through and, without fiber, is
                // shown enabled but read-only.
                if (accessCode1.IsOkay && anyAttribute2 && !portDeactivated && anyAttribute != 8U && !accessCode2.IsOkay && (!this.m_IsRtClass3andNoFullDuplex || this.m_IsRtClass3andNoFullDuplex && anyAttribute != 16U /*100 Mbit/s Full Duplex*/))
                {
                    if (this[this.m_IdAutoNegotiationCheckBox] != null)
                        this[this.m_IdAutoNegotiationCheckBox].Enable = true;
                }
                else if (this[this.m_IdAutoNegotiationCheckBox] != null)
                {
                    // In the fallback case, a fiber port gets the checkbox disabled; any other
                    // port shows it enabled but read-only, so the value stays visible without
                    // being editable.
                    if (accessCode2.IsOkay)
                    {
                        this[this.m_IdAutoNegotiationCheckBox].Enable = false;
                    }
                    else
                    {
                        this[this.m_IdAutoNegotiationCheckBox].Enable = true;
                        this[this.m_IdAutoNegotiationCheckBox].ReadOnly = true;
                    }
                }
                // Link state diagnosis stays enabled and is editable only when
                // SupportsPnLinkStateDiagnostics returns true.
                if (this[this.m_IdLinkStateDiagnosisCheckBox] != null)
                {
                    this[this.m_IdLinkStateDiagnosisCheckBox].Enable = true;
                    this[this.m_IdLinkStateDiagnosisCheckBox].ReadOnly = !this.SupportsPnLinkStateDiagnostics();
                }
            }
            else
            {
                // Each control is checked for null, because a page need not contain all three.
                if (this[this.m_IdMediumDuplexComboBox] != null)
                    this[this.m_IdMediumDuplexComboBox].Enable = false;
                if (this[this.m_IdAutoNegotiationCheckBox] != null)
                    this[this.m_IdAutoNegotiationCheckBox].Enable = false;
                if (this[this.m_IdLinkStateDiagnosisCheckBox] != null)
                    this[this.m_IdLinkStateDiagnosisCheckBox].Enable = false;
            }
        }

        /// <summary>
        /// Refreshes the content of a control
        /// </summary>
        /// <param name="controlId">the control which should be refreshed</param>
        protected void RefreshControl(string controlId)
        {
            // Controls that this[...] does not find are skipped silently, so callers can refresh
            // IDs without checking first.
            if (this[controlId] == null)
                return;
            this[controlId].Refresh(PropertyChangedReason.All, false);
        }

        /// <summary>
        /// Enables or disables all controls the PVC added to the container because of PDEV
        /// </summary>
        /// <param name="enable">true to enable a control, false to disable it</param>
        protected void SetEnableOfPDEVControls(bool enable)
        {
            // Applies one enable value to every control recorded by TryAddPropertyAdapter; IDs
            // without a current control are skipped.
            foreach (string idPdevDependedControl in this.AddedPDEVRelevantControls)
            {
                if (this[idPdevDependedControl] != null)
                    this[idPdevDependedControl].Enable = enable;
            }
        }

        /// <summary>
        /// Handle the enablement of the controls on the Limitations section.
        /// </summary>
        /// <param name="portDeactivated">true if this port is deactivated</param>
        /// <returns>true if success</returns>
        protected virtual bool InitializeLimitationsSection(bool portDeactivated)
        {
            // Returns false without changes if either boundary checkbox is missing. OnLinkChanged
            // uses this result to decide whether to refresh them.
            if (this[this.m_IdEndOfLifeListRegistrationCheckBox] == null || this[this.m_IdEndOfTopologyDetectionCheckBox] == null)
                return false;
            // The DCP boundary can be set only on an active port that supports it. Otherwise the
            // checkbox is disabled, its adapter value is set to false and it is revalidated.
            if (!portDeactivated && PortUtility.IsPnDCPBoundarySupported(this.ConfigObject))
            {
                this[this.m_IdEndOfLifeListRegistrationCheckBox].Enable = true;
            }
            else
            {
                this[this.m_IdEndOfLifeListRegistrationCheckBox].Enable = false;
                this[this.m_IdEndOfLifeListRegistrationCheckBox].PropertyValue = (object)false;
                this[this.m_IdEndOfLifeListRegistrationCheckBox].ReValidate();
            }
            // The PTP boundary ignores deactivation; only IsPnPTPBoundaryPossible decides, and in
            // the negative case the value is forced to false as for DCP.
            if (PortUtility.IsPnPTPBoundaryPossible(this.ConfigObject))
            {
                this[this.m_IdEndOfTopologyDetectionCheckBox].Enable = true;
            }
            else
            {
                this[this.m_IdEndOfTopologyDetectionCheckBox].Enable = false;
                this[this.m_IdEndOfTopologyDetectionCheckBox].PropertyValue = (object)false;
                this[this.m_IdEndOfTopologyDetectionCheckBox].ReValidate();
            }
            return true;
        }

        /// <summary>
        /// Handle the enablement of the controls on the SFP modules diagnosis interface options.
        /// </summary>
        /// <param name="portDeactivated">true if this port is deactivated</param>
        ///<returns>true if success</returns>
        protected virtual bool InitializeSFPDiagnosticsOptions(bool portDeactivated)
        {
            // Returns false when any of the three SFP checkboxes is missing or the port has no
            // interface.
            if (this[this.m_IdPnPortSFPThresholdMonActiveCheckBox] == null || this[this.m_IdPnPortSFPTxFaultMonActiveCheckBox] == null || this[this.m_IdPnPortSFPRxLossMonActiveCheckBox] == null)
                return false;
            IConfigBase iConfigBase = NavigationUtilities.GetInterfaceOfPort((IConfigObject)this.ConfigObject);
            if (iConfigBase == null)
                return false;
            bool isDeviceInterface = Utility.IsProfinetDeviceInterfaceSubmodule((IConfigObject)iConfigBase);
            bool isControllerInterface = Utility.IsProfinetControllerInterfaceSubmodule((IConfigObject)iConfigBase);
            // A PnPdevParametrizationDecentral value of 0 counts as central parameterisation, and
            // so does an unreadable attribute, because the default is 0.
            bool pdevParametrizedCentrally = iConfigBase.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0U) == 0U;
            AttributeValues.PnIoOperatingMode anyAttribute = (AttributeValues.PnIoOperatingMode)(int)iConfigBase.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0U);
            // Controller interfaces with central PDEV, and any interface in FORCE_SHARED_DEVICE
            // mode, need only port support for each monitor. Interfaces that match neither this
            // nor the device case keep their current enablement.
            if (isControllerInterface & pdevParametrizedCentrally || anyAttribute.Equals((object)AttributeValues.PnIoOperatingMode.FORCE_SHARED_DEVICE))
            {
                this[this.m_IdPnPortSFPThresholdMonActiveCheckBox].Enable = !portDeactivated && PortUtility.IsPnPortSFPThresholdMonSupported(this.ConfigObject);
                this[this.m_IdPnPortSFPTxFaultMonActiveCheckBox].Enable = !portDeactivated && PortUtility.IsPnPortSFPTxFaultMonSupported(this.ConfigObject);
                this[this.m_IdPnPortSFPRxLossMonActiveCheckBox].Enable = !portDeactivated && PortUtility.IsPnPortSFPRxLossMonSupported(this.ConfigObject);
            }
            else if (isDeviceInterface)
            {
                // Device interfaces also need the interface to support the same monitor. For
                // example, if the interface lacks TxFault support, the TxFault checkbox is
                // disabled even though the port supports it.
                this[this.m_IdPnPortSFPThresholdMonActiveCheckBox].Enable = !portDeactivated && Utility.IsPnInterfaceSFPThresholdMonSupported(iConfigBase) && PortUtility.IsPnPortSFPThresholdMonSupported(this.ConfigObject);
                this[this.m_IdPnPortSFPTxFaultMonActiveCheckBox].Enable = !portDeactivated && Utility.IsPnInterfaceSFPTxFaultMonSupported(iConfigBase) && PortUtility.IsPnPortSFPTxFaultMonSupported(this.ConfigObject);
                this[this.m_IdPnPortSFPRxLossMonActiveCheckBox].Enable = !portDeactivated && Utility.IsPnInterfaceSFPRxLossMonSupported(iConfigBase) && PortUtility.IsPnPortSFPRxLossMonSupported(this.ConfigObject);
            }
            return true;
        }

        /// <summary>
        /// Initialize the content of the medium-duplex combobox.
        /// </summary>
        private void InitializeMediumDuplexValues()
        {
            // Builds the combo box choices from the descriptor's enumerated PnEthernetMediumDuplex
            // list. The list is left empty if that composite attribute cannot be read.
            List<NamedValue> namedValueList = new List<NamedValue>(8);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ICompositeAttribute _attribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnEthernetMediumDuplex/Enumerated", accessCode, (ICompositeAttribute)null);
            if (accessCode.IsOkay)
            {
                // Each child whose own value reads as an int becomes one entry. The entry's text
                // is the string of its second child, and its value is the number as a string, e.g.
                // a child with value 8 gives the value "8".
                foreach (ICompositeAttribute child in _attribute.Children)
                {
                    int mediumDuplexId;
                    if (child.GetValueAsInt32(out mediumDuplexId))
                    {
                        int childIndex = 0;
                        string val;
                        foreach (ICompositeAttribute compositeAttribute in child.Children)
                        {
                            // Only the second grandchild is used. If it is not a string, the entry
                            // is skipped, and in both cases the inner loop stops there.
                            if (childIndex == 1)
                            {
                                if (compositeAttribute.GetValueAsString(out val))
                                {
                                    MultiLanguageString visualQualification = new MultiLanguageString(val, (object)mediumDuplexId);
                                    namedValueList.Add(new NamedValue(visualQualification, (object)mediumDuplexId.ToString()));
                                    break;
                                }
                                break;
                            }
                            ++childIndex;
                        }
                    }
                }
            }
            //Checking of RtClass 
            bool hasFullDuplex = false;
            // Compared as strings because the named values store the duplex number as a string.
            foreach (NamedValue val in namedValueList)
            {
                if (val.Value.ToString() == m_Id100_Mbit_Fullduplex.ToString())
                {
                    hasFullDuplex = true;
                    break;
                }
            }
            //If the value 16 doesn't exist in the combobox then we need to identify if it's RtClass 3
            if (!hasFullDuplex)
            {
                //Get the ioConnectors associated with this port
                List<ICoreObject> iOConnectors = NavigationUtilities.GetIOConnectors(ConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Interface));
                // The frame class comes from the first IO connector of the port's interface, and a
                // missing attribute counts as class 1. Without IO connectors the flag is not
                // touched.
                if (iOConnectors != null && iOConnectors.Count > 0)
                {
                    object rtCLassValue = AttributeUtilities.GetAttribute(iOConnectors[0], "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                    short numbClass = 1;
                    if (rtCLassValue == null) { numbClass = 1; }
                    else { numbClass = Convert.ToInt16(rtCLassValue); }
                    if (numbClass == 3) { m_IsRtClass3andNoFullDuplex = true; }
                    else { m_IsRtClass3andNoFullDuplex = false; }
                }
            }

            //If the device is IsRtClass3 then we add this 100Mbit/s options in the combobox, else only the options defined in the xDD
            if (m_IsRtClass3andNoFullDuplex)
            {
                // The extra entry uses the shared text and the value "16".
                // GetHandlerMediumDuplexComboBox returns the same text when the attribute is 16,
                // so the selection matches this entry.
                namedValueList.Add(new NamedValue((MultiLanguageString)PNFunctions.Text_100_Mbit_Fullduplex, (object)m_Id100_Mbit_Fullduplex.ToString()));
            }
            // Replaces the whole list on each call, so the choices follow changes in the
            // descriptor list and the frame class.
            this[this.m_IdMediumDuplexComboBox].NamedValues = namedValueList;
        }

        #endregion PortOption related Methods

        #endregion PortOptions PropertyAdapter

        #region PropertyAdapter

        /// <summary>
        /// This method is the getter callback for the Activate Checkbox.
        /// Returns the negated value of the attribute PnPortDeactivated.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private object GetHandlerActivateCheckBox(PropertyAdapterBase info)
        {
            // An unreadable attribute falls back to false, so the checkbox then shows the port as
            // active.
            return !this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// This is the setter callback for the ActivateCheckbox.
        /// First, set the attribute PnPortDeactivated depending on the ActivateCheckbox.
        /// Then the PropertyViewControllerWrapper updates the property view.
        /// At last increase the SLCCounters of the address containers in the syncDomain
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        private void SetHandlerActivateCheckBox(PropertyAdapterBase info, object value)
        {
            // Activation is stored inverted: a checked box writes PnPortDeactivated false.
            bool activated = Convert.ToBoolean(value);
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnPortDeactivated", !activated);
            // The whole view is rebuilt because deactivation decides which sections
            // ConstructXmlDialogContainingNode keeps.
            this.PvcWrapper.UpdatePropertyView();
            if (m_SyncDomain != null)
            {
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain);
            }
        }

        /// <summary>
        /// This method checks if the activate checkbox can be deactivated or not, using the AttributeAccesscode.
        /// Refresh the Checkbox if not, otherwise the check if True.
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="typeContext"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool SecondLevelValidationPnPortDeactivated(
          object inputValue,
          ITypeDescriptorContext typeContext,
          CultureInfo cultureInfo,
          IErrorInfo errorInfo)
        {
            // The input value is not examined. The change is refused only when PnPortDeactivated
            // cannot be read, and then the checkbox is refreshed so it drops the rejected change.
            bool accepted = true;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", accessCode, false);
            if (accessCode.Code != AttributeAccessCode.AccessCode.AC_OK)
            {
                accepted = false;
                this[this.m_IdActivateCheckBox].Refresh(PropertyChangedReason.All, false);
            }
            return accepted;
        }

        private bool SecondLevelValidationMediumDuplexComboBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Empty input is rejected, and with no partner ports any non-empty value passes
            // unchecked.
            if (string.IsNullOrEmpty((string)inputValue))
                return false;
            List<IConfigBase> partnerPorts = PortUtility.GetAllPartnerPorts(this.ConfigObject);
            if (partnerPorts.Count == 0)
                return true;
            AttributeAccessCode transferRateAccessCode = new AttributeAccessCode();
            uint result = 0;
            // Input that does not parse as uint is rejected. A parsed value always returns true,
            // so partner mismatches never block the change; they only set a message.
            if (uint.TryParse(inputValue.ToString(), out result))
            {
                foreach (IConfigObject port in partnerPorts)
                {
                    transferRateAccessCode.Reset();
                    uint anyAttribute = port.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", transferRateAccessCode, 0U);
                    // Each mismatching partner overwrites errorInfo, so only the message for the
                    // last mismatching partner remains.
                    if (result != anyAttribute)
                    {
                        // Warning when neither side uses 8, Info when one side does. For example,
                        // input "16" against a partner at 8 gives Info, while "16" against any
                        // other non-8 value gives Warning.
                        if (result != 8U && anyAttribute != 8U)
                        {
                            errorInfo.ErrorState = ErrorState.Warning;
                            errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_PortOptions_TransferRateDifferent_K4, (object)PortUtility.GetPortName(ConfigObject), (object)PortUtility.GetPortName(port));
                        }
                        else
                        {
                            errorInfo.ErrorState = ErrorState.Info;
                            errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_PortOptions_TransferRateDifferent_Automatic_K5, (object)PortUtility.GetPortName(ConfigObject), (object)PortUtility.GetPortName(port));
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Getter for the Medium duplex label adapter
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private object GetHandlerMediumDuplexLabel(PropertyAdapterBase info)
        {
            // The label text itself is fixed; reading it also rebuilds the combo box choices while
            // the port is active.
            if (!PortUtility.IsPortDeactivated(this.ConfigObject))
            {
                this.InitializeMediumDuplexValues();
            }
            return (object)PNFunctions.Heading_MediumDuplex;
        }

        /// <summary>
        /// Getter of the Medium Duplex combo box  content
        /// </summary>
        /// <param name="info"> adapter.</param>
        /// <returns> The content of the combo box.</returns>
        private object GetHandlerMediumDuplexComboBox(PropertyAdapterBase info)
        {
            // A deactivated port shows an empty selection, but only when the port can be
            // deactivated at all.
            if (m_PortDeactivationCapability && PortUtility.IsPortDeactivated(this.ConfigObject))
            {
                return (object)null;
            }
            // Returns the display text for the current duplex value, not the number. It finds the
            // enumerated child whose byte value equals PnEthernetMediumDuplex and returns that
            // child's second-child string.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ICompositeAttribute _attribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnEthernetMediumDuplex/Enumerated", accessCode, (ICompositeAttribute)null);
            bool hasFullDuplex = false;
            if (accessCode.IsOkay)
            {
                // Reuses accessCode, which is okay at this point from the list lookup above.
                uint anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", accessCode, 0U);
                foreach (ICompositeAttribute child in _attribute.Children)
                {
                    byte valueAsByte;
                    bool hasByteValue = child.GetValueAsByte(out valueAsByte);
                    // While searching for the current value, also notes whether 16 appears among
                    // the choices; the flag is only used if no match returns first.
                    if ((int)valueAsByte == m_Id100_Mbit_Fullduplex)
                    {
                        hasFullDuplex = true;
                    }
                    if (hasByteValue && (int)valueAsByte == (int)anyAttribute)
                    {
                        int childIndex = 0;
                        foreach (ICompositeAttribute compositeAttribute in child.Children)
                        {
                            if (childIndex == 1)
                            {
                                string valueAsString;
                                compositeAttribute.GetValueAsString(out valueAsString);
                                return (object)valueAsString;
                            }
                            ++childIndex;
                        }
                    }
                }
                // With no match and no 16 in the list, the frame class sets the flag the same way
                // InitializeMediumDuplexValues does.
                if (!hasFullDuplex)
                {
                    //Get the ioConnectors associated with this port
                    List<ICoreObject> iOConnectors = NavigationUtilities.GetIOConnectors(ConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Interface));
                    if (iOConnectors != null && iOConnectors.Count > 0)
                    {
                        object rtCLassValue = AttributeUtilities.GetAttribute(iOConnectors[0], "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                        short numbClass = 1;
                        if (rtCLassValue == null) { numbClass = 1; }
                        else { numbClass = Convert.ToInt16(rtCLassValue); }
                        if (numbClass == 3) { m_IsRtClass3andNoFullDuplex = true; }
                        else { m_IsRtClass3andNoFullDuplex = false; }
                    }
                }
                // With the flag set, an attribute value of 16 shows the shared text that
                // InitializeMediumDuplexValues appended as an extra entry.
                if (m_IsRtClass3andNoFullDuplex)
                {
                    if (anyAttribute == m_Id100_Mbit_Fullduplex)
                        return (object)PNFunctions.Text_100_Mbit_Fullduplex;
                }
            }

            // null when the list cannot be read or no entry matches the current value.
            return (object)null;
        }

        private void SetHandlerMediumDuplexComboBox(PropertyAdapterBase info, object value)
        {
            // Null or empty selections are ignored, so nothing is written.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return;
            AttributeAccessCode transferRateAccessCode = new AttributeAccessCode();
            byte currentValue = 0;
            // The value arrives as the key string of a named value, e.g. "16", and becomes the
            // number 16 here.
            int transferRateValue = Convert.ToInt32(value);
            // This action does nothing unless the port reports link state diagnosis capability, so
            // it can be invoked unconditionally below.
            Action<IConfigBase> setPnLinkStateDiagnosis = (Action<IConfigBase>)(port => { });
            if (this.m_LinkStateDiagnosisCapability > 0U)
            {
                setPnLinkStateDiagnosis = (Action<IConfigBase>)(port => port.AttributeAccess.SetAnyAttribute<bool>("PnLinkStateDiagnosis", true));
            }
            // The lambda captures autoNegotiation as a variable. When the automatic branch sets it
            // to true, partners also receive true.
            bool autoNegotiation = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", new AttributeAccessCode(), false);
            IAttributeProperties attributeProperties = this.ConfigObject.AttributeAccess.GetAttributeProperties("PnPortAutoNegotiation");
            Action<IConfigBase> setAutoNegotiation = (Action<IConfigBase>)(port => port.AttributeAccess.SetAnyAttribute<bool>("PnPortAutoNegotiation", autoNegotiation));
            // Automatic settings: link state diagnosis is switched on where capable. If the
            // auto-negotiation attribute is writable, auto-negotiation is also forced on and its
            // checkbox is shown enabled but read-only.
            if (transferRateValue == m_IdPortAutomaticSettings)
            {
                currentValue = m_IdPortAutomaticSettings;
                if (transferRateAccessCode.IsOkay)
                {
                    m_SkipCheckForAutoNegotiation = true;
                    setPnLinkStateDiagnosis.Invoke(ConfigObject);
                    if (attributeProperties != null && !attributeProperties.IsReadOnly)
                    {
                        autoNegotiation = true;
                        m_SkipCheckForAutoNegotiation = true;
                        setAutoNegotiation.Invoke(ConfigObject);
                        this[this.m_IdAutoNegotiationCheckBox].Enable = true;
                        this[this.m_IdAutoNegotiationCheckBox].ReadOnly = true;
                        this[this.m_IdAutoNegotiationCheckBox].ReValidate();
                    }
                }
                this[this.m_IdLinkStateDiagnosisCheckBox].ReValidate();
            }
            else
            {
                // Any other value must fit in a byte; Convert.ToByte throws an OverflowException
                // above 255.
                currentValue = Convert.ToByte(transferRateValue);
                // A writable auto-negotiation attribute makes the checkbox editable again after
                // automatic mode had locked it.
                if (transferRateAccessCode.IsOkay && attributeProperties != null && !attributeProperties.IsReadOnly)
                {
                    this[this.m_IdAutoNegotiationCheckBox].Enable = true;
                    this[this.m_IdAutoNegotiationCheckBox].ReadOnly = false;
                }
                // If link state diagnosis is supported it is switched on. Otherwise the
                // auto-negotiation checkbox is set to false and revalidated.
                if (this.SupportsPnLinkStateDiagnostics())
                {
                    m_SkipCheckForAutoNegotiation = true;
                    setPnLinkStateDiagnosis.Invoke(ConfigObject);
                }
                else
                {
                    //Set property adapter's values from data manager and call ReValidate method => update PortOptions/Setup
                    this[this.m_IdAutoNegotiationCheckBox].PropertyValue = false;
                    this[this.m_IdAutoNegotiationCheckBox].ReValidate();
                }
                this[this.m_IdLinkStateDiagnosisCheckBox].ReValidate();
            }
            // The flag is set again right before the local duplex write, so the
            // CheckForAutoNegotiation call caused by this write only clears it.
            m_SkipCheckForAutoNegotiation = true;
            this.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnEthernetMediumDuplex", currentValue);
            // A partner gets the value only if it supports it. Unsupported partners return false
            // and get no feedback. For supported partners, auto-negotiation is copied when
            // CheckMediumIdentity holds, and link state diagnosis is switched on when the partner
            // is capable. Feedback names the partner and the duplex name for the value.
            SyncronisationMethod((Func<IConfigBase, bool>)(partnerPort =>
            {
                if (!PortUtility.IsMediumDuplexValueSupported(currentValue, partnerPort))
                    return false;
                partnerPort.AttributeAccess.SetAnyAttribute<uint>("PnEthernetMediumDuplex", (uint)currentValue);
                partnerPort.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", transferRateAccessCode.GetNew(), false);
                if (transferRateAccessCode.IsOkay && PortUtility.CheckMediumIdentity(this.ConfigObject, partnerPort))
                    setAutoNegotiation.Invoke(partnerPort);
                uint anyAttribute = partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", transferRateAccessCode.GetNew(), 0U);
                if (transferRateAccessCode.IsOkay && anyAttribute > 0U)
                    setPnLinkStateDiagnosis.Invoke(partnerPort);
                return true;
            }), (Action<IConfigBase, IFeedbackService>)((partnerPort, feedBackService) => feedBackService.DefaultContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_PORTOPTIONS_TRANSFERRATE", DisplayStrategy.Simple, new MessageCellParameters((ILocationNavigator)null, new object[] { PortUtility.GetPortName(partnerPort), PortUtility.GetMediumDuplexName(partnerPort, currentValue) }))));
            // After the writes, the combo box revalidates, which produces the partner mismatch
            // messages. Then all sections' enablement is recomputed and the sync domain counters
            // are raised.
            this[this.m_IdMediumDuplexComboBox].ReValidate();
            this.InitializePortOptions();
            if (m_SyncDomain != null)
            {
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain);
            }
        }

        /// <summary>
        /// Ports with a PnFiberOptic attribute always show unchecked. Otherwise an unreadable
        /// auto-negotiation attribute shows checked, because the default is true.
        /// </summary>
        private object GetHandlerAutoNegotiationCheckBox(PropertyAdapterBase info)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            this.ConfigObject.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", accessCode.GetNew(), 0UL);
            if (!accessCode.IsOkay)
            {
                return (object)this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", accessCode.GetNew(), true);
            }
            return (object)false;
        }

        private void SetHandlerAutoNegotiationCheckBox(
          PropertyAdapterBase info,
          object value)
        {
            // The skip flag keeps the change event from this write from adjusting the read-only
            // state.
            bool checkBoxValue = Convert.ToBoolean(value);
            this.m_SkipCheckForAutoNegotiation = true;
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnPortAutoNegotiation", checkBoxValue);
            // A partner receives the value only if its PnPortAutoNegotiation can be read. The
            // operation returns true for every partner, so feedback is logged for all of them,
            // including skipped ones.
            this.SyncronisationMethod((Func<IConfigBase, bool>)(partnerPort =>
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                partnerPort.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", accessCode.GetNew(), false);
                if (accessCode.IsOkay)
                {
                    partnerPort.AttributeAccess.SetAnyAttribute<bool>("PnPortAutoNegotiation", checkBoxValue);
                }
                return true;
            }), (Action<IConfigBase, IFeedbackService>)((partnerPort, feedBackService) =>
            {
                string messageKey = checkBoxValue ? "CC_PORTOPTIONS_AUTONEGOTIATION_ACTIVATE" : "CC_PORTOPTIONS_AUTONEGOTIATION_DEACTIVATE";
                feedBackService.DefaultContext.Log("PnFunctionsInterfaceSubmodulesFeedback", messageKey, DisplayStrategy.Simple, new MessageCellParameters((ILocationNavigator)null, new object[] { PortUtility.GetPortName(partnerPort) }));
            }));
        }

        /// <summary>
        /// Applies `operation` to every partner port of this port and, where the operation
        /// returns true, reports the change for that port through `feedback`.
        /// If no feedback service is available, no feedback is given.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="feedback"></param>
        private void SyncronisationMethod(Func<IConfigBase, bool> operation, Action<IConfigBase, IFeedbackService> feedback)
        {
            // With no partner ports, neither the feedback service nor any callback is used.
            List<IConfigBase> partnerPorts = PortUtility.GetAllPartnerPorts(this.ConfigObject);
            if (partnerPorts.Count == 0)
                return;
            // Loaded on each call. If the service cannot be obtained, feedback is replaced by a
            // no-op, so the operations still run but nothing is logged.
            IFeedbackService service = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
            if (service == null)
                feedback = (Action<IConfigBase, IFeedbackService>)((partnerPort, feedBackService) => { });
            foreach (IConfigBase configBase in partnerPorts)
            {
                // Feedback only for partners where the operation returned true; for example, two
                // partners returning true and false produce one message.
                if (operation(configBase))
                    feedback(configBase, service);
            }
        }

        private object GetHandlerLinkStateDiagnosisCheckBox(PropertyAdapterBase info)
        {
            // An unreadable attribute shows as unchecked.
            return (object)this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", new AttributeAccessCode(), false);
        }

        private void SetBooleanAttributeHelper(IConfigBase configObject, string attributeName, bool value)
        {
            // Writes only when the attribute can be read first, so ports without it are left
            // alone.
            AttributeAccessCode code= new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute<bool>(attributeName, code, false);
            if (code.IsOkay)
            {
                configObject.AttributeAccess.SetAnyAttribute<bool>(attributeName, value);
            }
        }

        private void SetHandlerLinkStateDiagnosisCheckBox(PropertyAdapterBase info, object value)
        {
            // The skip flag keeps the change event from this write from running
            // CheckForAutoNegotiation, because the toggle below handles the checkbox directly.
            bool checkBoxValue = Convert.ToBoolean(value);
            this.m_SkipCheckForAutoNegotiation = true;
            this.SetBooleanAttributeHelper(this.ConfigObject, "PnLinkStateDiagnosis", checkBoxValue );
            this.SyncronisationMethod((Func<IConfigBase, bool>)(partnerPort =>
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // A partner receives the new value only when its PnLinkStateDiagnosisCapability is
                // readable and above zero. Feedback is logged for every partner regardless.
                uint anyAttribute = partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", accessCode.GetNew(), 0U);
                if (accessCode.IsOkay && anyAttribute > 0U)
                {
                    partnerPort.AttributeAccess.SetAnyAttribute<bool>("PnLinkStateDiagnosis", checkBoxValue);
                }
                return true;
            }), (Action<IConfigBase, IFeedbackService>)((partnerPort, feedBackService) =>
            {
                string messageKey = checkBoxValue ? "CC_PORTOPTIONS_MONITOR_ACTIVATE" : "CC_PORTOPTIONS_MONITOR_DEACTIVATE";
                feedBackService.DefaultContext.Log("PnFunctionsInterfaceSubmodulesFeedback", messageKey, DisplayStrategy.Simple, new MessageCellParameters((ILocationNavigator)null, new object[] { PortUtility.GetPortName(partnerPort) }));
            }));
            // Unlike CheckForAutoNegotiation, the toggle also sets the checkbox value. For
            // example, turning diagnosis off on a non-fiber port with a fixed duplex sets
            // auto-negotiation false and locks it.
            this.ToggleEnableAutoNegotationCheckbox();
            this.InitializePortOptions();
        }

        private object GetHandlerEndOfTimeDomainCheckBox()
        {
            return Utility.LoadCheckBoxValue((IConfigObject)this.ConfigObject, "PnIrtPortTimeDomainBoundary");
        }

        private void SetHandlerEndOfTimeDomainCheckBox(object value)
        {
            Utility.SaveCheckBoxValue((IConfigObject)this.ConfigObject, "PnIrtPortTimeDomainBoundary", Convert.ToBoolean(value));
        }

        private object GetHandlerEndOfLifeListRegistrationCheckBox(PropertyAdapterBase info)
        {
            // Any value above zero shows as checked. If the attribute is unreadable, the getter
            // also disables its own checkbox as a side effect.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnDCPBoundary", accessCode, 0U);
            if (accessCode.IsOkay)
                return (object)(anyAttribute > 0U);
            this[this.m_IdEndOfLifeListRegistrationCheckBox].Enable = false;
            return (object)false;
        }

        private void SetHandlerEndOfLifeListRegistrationCheckBox(PropertyAdapterBase info, object value)
        {
            // The boundary attributes are read as uint values and counted as set when above zero;
            // Utility.SaveCheckBoxValue performs the write from the boolean.
            Utility.SaveCheckBoxValue((IConfigObject)this.ConfigObject, "PnDCPBoundary", Convert.ToBoolean(value));
        }

        private object GetHandlerEndOfTopologyDetectionCheckBox(PropertyAdapterBase info)
        {
            // Same reading as the DCP getter, but a missing attribute does not disable the
            // checkbox.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnPTPBoundary", accessCode, 0U);
            if (accessCode.IsOkay)
                return (object)(anyAttribute > 0U);
            return (object)false;
        }

        private void SetHandlerEndOfTopologyDetectionCheckBox(PropertyAdapterBase info, object value)
        {
            Utility.SaveCheckBoxValue((IConfigObject)this.ConfigObject, "PnPTPBoundary", Convert.ToBoolean(value));
        }

        private object GetHandlerPnPortSFPThresholdMonActiveCheckBox(PropertyAdapterBase info)
        {
            // Unreadable SFP attributes show as unchecked; the same holds for the other two SFP
            // getters.
            return (object)this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPThresholdMonActive", new AttributeAccessCode(), false);
        }

        private void SetHandlerPnPortSFPThresholdMonActiveCheckBox(PropertyAdapterBase info, object value)
        {
            // If the port has no such attribute, the change is dropped without writing; the other
            // two SFP setters behave the same way.
            if (!Utility.CheckAttributeExistence((IConfigObject)this.ConfigObject, "PnPortSFPThresholdMonActive"))
                return;
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnPortSFPThresholdMonActive", Convert.ToBoolean(value));
        }

        private object GetHandlerPnPortSFPTxFaultMonActiveCheckBox(PropertyAdapterBase info)
        {
            return (object)this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPTxFaultMonActive", new AttributeAccessCode(), false);
        }

        private void SetHandlerPnPortSFPTxFaultMonActiveCheckBox(PropertyAdapterBase info, object value)
        {
            if (!Utility.CheckAttributeExistence((IConfigObject)this.ConfigObject, "PnPortSFPTxFaultMonActive"))
                return;
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnPortSFPTxFaultMonActive", Convert.ToBoolean(value));
        }

        private object GetHandlerPnPortSFPRxLossMonActiveCheckBox(PropertyAdapterBase info)
        {
            return (object)this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPRxLossMonActive", new AttributeAccessCode(), false);
        }

        private void SetHandlerPnPortSFPRxLossMonActiveCheckBox(PropertyAdapterBase info, object value)
        {
            if (!Utility.CheckAttributeExistence((IConfigObject)this.ConfigObject, "PnPortSFPRxLossMonActive"))
                return;
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnPortSFPRxLossMonActive", Convert.ToBoolean(value));
        }

        #endregion PropertyAdapter

        #region Action to property changes

        private void CheckForAutoNegotiation()
        {
            if (this.m_SkipCheckForAutoNegotiation || this[this.m_IdAutoNegotiationCheckBox] == null)
            {
                // Clearing here means only the first check after a write of this controller is
                // skipped.
                this.m_SkipCheckForAutoNegotiation = false;
            }
            else
            {
                // Fiber ports are left untouched, because InitializeConnectionSection already
                // disabled their checkbox.
                AttributeAccessCode accessCode1 = new AttributeAccessCode();
                this.ConfigObject.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", accessCode1, 0UL);
                if (!accessCode1.IsOkay)
                {
                    // Automatic duplex (8) locks auto-negotiation as read-only.
                    if (this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", new AttributeAccessCode(), 0U) == 8U)
                    {
                        this[this.m_IdAutoNegotiationCheckBox].ReadOnly = true;
                    }
                    else
                    {
                        // Any other duplex makes auto-negotiation editable exactly when link state
                        // diagnosis is on. An unreadable diagnosis attribute leaves the read-only
                        // state as it is.
                        AttributeAccessCode accessCode2 = new AttributeAccessCode();
                        bool anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", accessCode2, false);
                        if (accessCode2.IsOkay)
                        {
                            if (anyAttribute)
                            {
                                this[this.m_IdAutoNegotiationCheckBox].ReadOnly = false;
                            }
                            else
                            {
                                this[this.m_IdAutoNegotiationCheckBox].ReadOnly = true;
                            }
                        }
                    }
                }
                this.m_SkipCheckForAutoNegotiation = false;
            }
        }

        #region Enablement action to changes in the MediumDuplexCombobox

        private void ToggleEnableAutoNegotationCheckbox()
        {
            // Fiber ports return at once, and so does duplex 8, for which the automatic branch of
            // the duplex setter already fixed the checkbox.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            this.ConfigObject.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", accessCode, 0UL);
            if (accessCode.IsOkay)
                return;
            // Diagnosis on gives a checked, editable box; diagnosis off gives an unchecked,
            // read-only box. Both cases revalidate, while an unreadable attribute changes nothing.
            if (this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", new AttributeAccessCode(), 0U) != 8U)
            {
                AttributeAccessCode accessCode1 = new AttributeAccessCode();
                bool anyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", accessCode1, false);
                if (accessCode1.IsOkay)
                {
                    if (anyAttribute)
                    {
                        this[this.m_IdAutoNegotiationCheckBox].PropertyValue = (object)true;
                        this[this.m_IdAutoNegotiationCheckBox].ReadOnly = false;
                    }
                    else
                    {
                        this[this.m_IdAutoNegotiationCheckBox].PropertyValue = (object)false;
                        this[this.m_IdAutoNegotiationCheckBox].ReadOnly = true;
                    }
                    this[this.m_IdAutoNegotiationCheckBox].ReValidate();
                }
            }
        }

        #endregion Enablement action to changes in the MediumDuplexCombobox


        #endregion Action to property changes

        /// <summary>
        /// Description Provider for the controls on the page
        /// </summary>
        /// <param name="propertyAdapter"></param>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        private void BasicPortOptionsDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Without a command, or for controls other than the six handled below (such as the SFP
            // checkboxes), all three texts are the literal "default".
            if (command == null)
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
            }
            else
            {
                // Arguments for the Undo_Modify text: slot 0 is the control heading, slot 1 the
                // Undo_Port resource text, and slot 2 the port name.
                object[] arguments = new object[3]
                {
          null,
          (object) new MultiLanguageString("Undo_Port", typeof (PNFunctions)),
          null
                };
                // Controls are matched by their core-ID-prefixed property name, so this must run
                // before Dispose nulls the IDs.
                if (propertyAdapter.PropertyName == this.m_IdActivateCheckBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_ActivateLabel");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else if (propertyAdapter.PropertyName == this.m_IdMediumDuplexComboBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_MediumDuplex");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else if (propertyAdapter.PropertyName == this.m_IdAutoNegotiationCheckBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_AutoNegotiation");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else if (propertyAdapter.PropertyName == this.m_IdLinkStateDiagnosisCheckBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_Monitor");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else if (propertyAdapter.PropertyName == this.m_IdEndOfTopologyDetectionCheckBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_EndOfTopologyDetection");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else if (propertyAdapter.PropertyName == this.m_IdEndOfLifeListRegistrationCheckBox)
                {
                    arguments[0] = (object)Utility.GetResourceString("Heading_EndOfLifeListRegistration");
                    arguments[2] = AttributeUtilities.GetName(this.ConfigObject);
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), arguments);
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else
                {
                    simpleDescription = (MultiLanguageString)"default";
                    detailedDescription = (MultiLanguageString)"default";
                    tooltipText = (MultiLanguageString)"default";
                }
            }
        }

        protected bool TryAddPropertyAdapter(IConfigPropertyContainer propertyContainer, IPropertyAdapter prop, string controlID)
        {
            if (propertyContainer == null || prop == null)
                return false;
            // controlID is recorded only when the container accepted the adapter, so
            // SetEnableOfPDEVControls touches only controls that were really added.
            bool added = propertyContainer.TryAddPropertyAdapter(prop.PropertyName, prop);
            if (added)
                this.AddedPDEVRelevantControls.Add(controlID);
            return added;
        }

        private bool SupportsPnLinkStateDiagnostics()
        {
            // Evaluated once; the result starts as true and stays true whenever the capability is
            // above zero.
            if (!this.m_SupportsPnLinkStateDiagnostics.HasValue)
            {
                this.m_SupportsPnLinkStateDiagnostics = new bool?(true);
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // Zero capability, which includes an unreadable attribute because the default is
                // 0, turns the result false unless the fallbacks below apply.
                if (this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", accessCode, 0U) == 0U)
                {
                    this.m_SupportsPnLinkStateDiagnostics = new bool?(false);
                    accessCode.Reset();
                    this.CheckPnLinkStateDiagnosis(ref accessCode);
                    // Only when PnLinkStateDiagnosis itself is missing does
                    // NcmDeactivateMonitorCheckBox decide. IsNcmDeactivateMonitorCheckBox stores
                    // the negation of that attribute as the result.
                    if (accessCode.Code == AttributeAccessCode.AccessCode.AC_ATTRIBUTE_NOT_FOUND)
                    {
                        accessCode.Reset();
                        this.IsNcmDeactivateMonitorCheckBox(ref accessCode);
                        // If that attribute is missing too, the stored value is negated once more;
                        // the local named portDeactivationCapability holds this cache, not
                        // m_PortDeactivationCapability. For example, a read that yields its
                        // default false first stores true, and this branch then turns it into
                        // false.
                        if (accessCode.Code == AttributeAccessCode.AccessCode.AC_ATTRIBUTE_NOT_FOUND)
                        {
                            System.Nullable<bool> portDeactivationCapability = this.m_SupportsPnLinkStateDiagnostics;
                            System.Nullable<bool> nullable;
                            if (!portDeactivationCapability.HasValue)
                            {
                                nullable = new bool?();
                            }
                            else
                            {
                                nullable = new bool?(!portDeactivationCapability.Value);
                            }
                            this.m_SupportsPnLinkStateDiagnostics = nullable;
                        }
                    }
                }
            }
            // The cache always has a value at this point, so .Value does not throw.
            return this.m_SupportsPnLinkStateDiagnostics.Value;
        }

        private void CheckPnLinkStateDiagnosis(ref AttributeAccessCode accessCode)
        {
            // Called only for its effect on accessCode; the value read is discarded.
            this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", accessCode, false);
        }

        private void IsNcmDeactivateMonitorCheckBox(ref AttributeAccessCode accessCode)
        {
            // Besides filling accessCode, this overwrites the diagnostics cache with the negated
            // attribute, which SupportsPnLinkStateDiagnostics may negate again.
            bool nullable = !this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("NcmDeactivateMonitorCheckBox", accessCode, false);
            this.m_SupportsPnLinkStateDiagnostics = new bool?(nullable);
        }
    }
}
