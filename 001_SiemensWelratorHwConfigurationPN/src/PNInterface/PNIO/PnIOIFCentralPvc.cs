/*
 * Backs the settings pages of an IO interface submodule. It adds property adapters for the send
 * clock, the realtime bandwidth and the interface option controls, prunes the realtime settings
 * tree, and wires the navigation buttons. Getters and setters work through configuration
 * attributes and business-logic wrappers; setting the send clock writes it to the IO system, runs
 * the sync domain's Cytato and SLC sequence, pushes the factor to the controllers and triggers a
 * global refresh. The recorded causer decides whether a bandwidth overrun error shows on the send
 * clock or on the bandwidth boxes. OnDialogInitialized registers the send clock handler and reads
 * address tailoring; OnDialogDestroy undoes this and disposes the view.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Button = Siemens.Automation.UI.Controls.Button;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    public class PnIOIFCentralPvc : PnBasicIFPvc, IDisposable
    {
        /// <summary>
        /// Records what led to a cyclic bandwidth overrun so the validators can pick the control
        /// that shows the error: SendClockChange puts it on the send clock combo box, None on the
        /// bandwidth text boxes.
        /// </summary>
        protected enum CytatoAndSlcCauser
        {
            None,
            SendClockChange,
            MaxLineDepthChange
        }

        /// <summary>
        /// Section ids serve three roles: page ids in CreatePropertyAdaptersForPage, node ids in
        /// FillNodeInfo and, behind the advanced options prefix, tree ids in SetGoToInformation.
        /// </summary>
        protected internal const string m_SectionIdIoCommunication = "sec_IoCommunicationHeader";

        protected internal const string m_SectionIdSynchronization = "sec_SynchronizationHeader";

        protected internal const string m_SectionIdRealtimeOptions = "sec_RealtimeOptionsHeader";
        /// <summary>
        /// The IRT variant gets the same realtime option adapters in CreatePropertyAdaptersForPage,
        /// but FillNodeInfo always removes its tree node.
        /// </summary>
        protected internal const string m_SectionIdRealtimeOptionsIrt = "sec_RealtimeOptionsHeaderIrt";

        /// <summary>
        /// SetGoToInformation matches this as an attribute name alongside PnTcpKeepAlive, and both
        /// lead to the interface options tree node.
        /// </summary>
        private const string m_SubSectionIdInterfaceOptions = "sec_InterfaceOptions";

        /// <summary>
        /// GetClientCallbacks registers this target id only when address tailoring is enabled.
        /// </summary>
        private const string m_GotoIOSystemPictureTargetID = "NavigateToIOSystemPictureContainerTargetId";

        /// <summary>
        /// Both navigation paths pass this frame group manager id to GeneralUtilities.GotoSection.
        /// </summary>
        private const string m_IdFrameGroupManager = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";

        private const string m_HeadingMilliSeconds = "Heading_MilliSeconds";

        /// <summary>
        /// Used as a multiplier: the wrapper's calculated cyclic bandwidth times this value is
        /// compared with MaxBandwidthForCyclic in
        /// SecondLevelValidationBandwidthForCyclicDataTextBox.
        /// </summary>
        private const float m_MicroSecondsDivisor = 1000000f;

        /// <summary>
        /// Turns a send clock factor into the millisecond value shown in the combo box. Factor 32
        /// gives 32 * 0.03125 = 1, and factor 8 gives 0.25.
        /// </summary>
        private const float m_SendClockGetFactor = 0.03125f; // 1/32

        /// <summary>
        /// Inverse of the get factor: an entry of 2 milliseconds becomes factor 2 * 32 = 64 before
        /// it is stored or validated.
        /// </summary>
        private const float m_SendClockSetFactor = 32f;

        /// <summary>
        /// SecondLevelValidationSendClockComboBox rejects at once any input whose numeric value
        /// equals this.
        /// </summary>
        private const int m_SendClockFactorErrorValue = -1;

        /// <summary>
        /// BLWrapper creates this on first use; Dispose(bool) disposes and clears it, after which a
        /// later BLWrapper read would build a new one.
        /// </summary>
        private PnIOIFCentralBLWrapper m_PnIOIFCentralBLWrapper;

        /// <summary>
        /// The constructor resolves this. The SyncDomain property replaces it when its core object
        /// has been deleted, while other members read this field directly.
        /// </summary>
        private IConfigBase m_SyncDomain;

        /// <summary>
        /// Null when the interface has no sync domain. Many send clock and bandwidth paths skip
        /// their work or their checks in that case.
        /// </summary>
        private IAcfSyncDomain m_AcfSyncDomain;

        /// <summary>
        /// Set in OnDialogInitialized from the synchronization-relevant connector, and only when
        /// the interface has IO connectors.
        /// </summary>
        private IConfigBase m_IoConnector;

        /// <summary>
        /// Every read of SupportedSendClockFactors reloads this from
        /// Utility.GetSupportedSendClockFactors, so it holds only the latest result.
        /// </summary>
        private List<long> m_SupportedSendClockFactors;

        /// <summary>
        /// Starts as None and is assigned only inside ExecuteCytatoAndSlcSequence; the send clock
        /// and bandwidth validators read it.
        /// </summary>
        private CytatoAndSlcCauser m_CytatoAndSlcCauser;

        /// <summary>
        /// The constructor resolves this controller and OnDialogDestroy clears it; while it is null
        /// the send clock combo box is disabled.
        /// </summary>
        private IConfigBase m_IOController;

        /// <summary>
        /// CheckAddressTailoring sets this flag. It gates the goto callback registration and the
        /// wiring of the goto button.
        /// </summary>
        private bool m_addressTailoringEnabled;

        private GraphicsContainer m_NavigateToIOSystemGraphicsContainer;

        /// <summary>
        /// Kept so that OnDialogDestroy or Dispose(bool) can detach the click handler and dispose
        /// the button.
        /// </summary>
        private Button m_DomainSettingsButton;

        private IServiceProvider m_ViewContext;

        /// <summary>
        /// Lets Dispose(bool) run its cleanup only once; later calls return at once.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// Each control id is ControlPrefix plus a fixed suffix. The same id keys the property
        /// adapter, the this[...] lookup and RefreshControl.
        /// </summary>
        protected string IdSendClockComboBox => ControlPrefix + "SendClockComboBox";

        protected string IdDomainSettingsButton => ControlPrefix + "DomainSettingsButton";

        protected string IdBandwidthForCyclicDataTextBox => ControlPrefix + "BandwidthForCyclicDataTextBox";

        protected string IdBandwidthForCyclicPercentageTextBox => ControlPrefix + "BandwidthForCyclicDataPercentageTextBox";

        protected string IdMaxBandwidthCyclicDataLabel => ControlPrefix + "MaxBandwidthCyclicDataLabel";

        protected string IdUseRsiProtocolCheckbox => ControlPrefix + "UseRsiProtocolCheckBox";

        /// <summary>
        /// Returns the cached sync domain, re-resolving it from the interface when the cached
        /// object has been deleted; a cached null stays null.
        /// </summary>
        protected IConfigBase SyncDomain
        {
            get
            {
                if ((m_SyncDomain != null) && m_SyncDomain.CoreObject.IsDeleted)
                {
                    m_SyncDomain = NavigationUtilities.GetSyncDomainOfInterface(ConfigObject);
                }

                return m_SyncDomain;
            }
        }

        protected IAcfSyncDomain AcfSyncDomain => m_AcfSyncDomain;

        /// <summary>
        /// Builds the business-logic wrapper for this interface on first access; it is virtual so a
        /// derived view can supply another wrapper.
        /// </summary>
        protected virtual PnIOIFCentralBLWrapper BLWrapper
        {
            get
            {
                if (m_PnIOIFCentralBLWrapper == null)
                {
                    m_PnIOIFCentralBLWrapper = new PnIOIFCentralBLWrapper(ConfigObject);
                }

                return m_PnIOIFCentralBLWrapper;
            }
        }

        protected IConfigBase IOController => m_IOController;

        protected CytatoAndSlcCauser CytatoSlcCauser => m_CytatoAndSlcCauser;

        /// <summary>
        /// Loads the domain dirty flag component by name through the DLC manager and asks it for
        /// the send clock factors currently possible for this interface. A new list is built on
        /// each read, and it stays empty when the component is not an IDomainDirtyFlag.
        /// </summary>
        public List<long> PossibleSendClockFactors
        {
            get
            {
                List<long> sendClocks = new List<long>();

                IDomainDirtyFlag dirtyFlagBl = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
                if (dirtyFlagBl != null)
                {
                    sendClocks = dirtyFlagBl.GetPnIoPossibleSendClockFactors(ConfigObject.CoreObject.Id);
                }

                return sendClocks;
            }
        }

        /// <summary>
        /// Each read fetches the supported factors for this interface again and keeps the returned
        /// list in the field.
        /// </summary>
        public List<long> SupportedSendClockFactors
        {
            get
            {
                if (m_SupportedSendClockFactors == null)
                {
                    m_SupportedSendClockFactors = new List<long>();
                }
                else
                {
                    m_SupportedSendClockFactors.Clear();
                }

                m_SupportedSendClockFactors = Utility.GetSupportedSendClockFactors(ConfigObject);
                return m_SupportedSendClockFactors;
            }
        }

        /// <summary>
        /// True when no IO controller is cached or the controller's adjusted sync role is not
        /// noSync. Also true when a submodule linked to the sync domain has a synchronized IO
        /// device on this controller's master system, or a synchronized IO controller. Otherwise
        /// false.
        /// </summary>
        public bool SomeParticipantsSynchronized
        {
            get
            {
                if (m_IOController == null)
                {
                    return true;
                }

                if (m_IOController.GetAdjustedSyncRole() != AttributeValues.PnIrtSyncRole.noSync)
                {
                    return true;
                }

                ICoreObjectCollection devices = m_SyncDomain.CoreObject.GetLinkedObjects(DomainData.InterfaceSubmodules);
                // The master system of this controller is used to pick out each submodule's IO
                // device within this system.
                ICoreObject master = m_IOController.CoreObject.GetLinkedObject(DeviceItemBaseData.MasterToMastersystem);
                if (devices != null)
                {
                    foreach (ICoreObject coreDevice in devices)
                    {
                        ICoreObject iodevcice = coreDevice.GetIODevice(master);
                        if ((iodevcice != null) && (iodevcice.GetAdjustedSyncRole() != AttributeValues.PnIrtSyncRole.noSync))
                        {
                            return true;
                        }

                        ICoreObject ioController = coreDevice.GetIOController();
                        if ((ioController != null) && (ioController.GetAdjustedSyncRole() != AttributeValues.PnIrtSyncRole.noSync))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Resolves and caches the sync domain, the IO controller and, if a sync domain exists, its
        /// AcfSyncDomain component, which the handlers and validators below rely on.
        /// </summary>
        public PnIOIFCentralPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors, IServiceProvider viewContext)
            : base(interfaceSubmodule, dialogId, treeAnchors, viewContext)
        {
            m_ViewContext = viewContext;

            m_SyncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);

            m_IOController = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);

            if (m_SyncDomain != null)
            {
                m_AcfSyncDomain = m_SyncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            }

            // The RSI wrapper is created here, while the general BLWrapper is created on first
            // use.
            m_UseRsiProtocolBLWrapper = new UseRsiProtocolBLWrapper(interfaceSubmodule);
        }

        #region Property Adapters

        /// <summary>
        /// Adds the send clock adapter once per container, checked by its id, then brings the sync
        /// domain's derived values up to date before the combo box entries are filled.
        /// </summary>
        public virtual void CreatePropertyAdaptersIoCommunication(IConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            // A null container throws, but a container that does not implement IPropertyContainer
            // is skipped silently.
            IPropertyContainer attributePropertyContainer = propertyContainer as IPropertyContainer;
            if (attributePropertyContainer == null)
            {
                return;
            }

            if (attributePropertyContainer.Properties == null ||
                !attributePropertyContainer.Properties.Contains(IdSendClockComboBox))
            {
                PropertyAdapterBase sendClockAdapter = CreateSendclockPropertyAdapter();
                propertyContainer.AddPropertyAdapter(sendClockAdapter.PropertyName, sendClockAdapter);
                // Ties the adapter to changes of the PnIoSendClockFactor attribute.
                RegisterForAttributeChange(AttributeIds.PnIoSendClockFactor.ToString(), sendClockAdapter);

                ((ThinPropertyAdapter)sendClockAdapter).PropertyValidationValidateValue = SecondLevelValidationSendClockComboBox;

                // With a sync domain component the unforced Cytato and SLC sequence runs; without
                // one, the interface's own CalculateSLCScf method is invoked through BaseActions
                // instead.
                if (m_AcfSyncDomain != null)
                {
                    this.ExecuteCytatoAndSlcSequence(false, CytatoAndSlcCauser.None);
                }
                else
                {
                    IMethodData calculateSLCScf = ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    calculateSLCScf.Name = "CalculateSLCScf";
                    ConfigObject.BaseActions.CallMethod(calculateSLCScf);
                }

                // Must come after AddPropertyAdapter, because InitializeSendClockComboBox finds
                // the control through this[IdSendClockComboBox] and does nothing if it is absent.
                InitializeSendClockComboBox();
            }
        }

        /// <summary>
        /// Builds a string-typed thin adapter with the send clock get and set handlers, the undo
        /// description provider and a milliseconds unit label. The caller adds validation and the
        /// attribute change registration.
        /// </summary>
        internal PropertyAdapterBase CreateSendclockPropertyAdapter()
        {
            PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(IdSendClockComboBox, typeof(string), GetHandlerSendClockComboBox, SetHandlerSendClockComboBox);
            propertyAdapter.DescriptionProvider = IOCommunicationDescriptionProvider;
            ((ThinPropertyAdapter)propertyAdapter).UnitTextValueProvider = () => new MultiLanguageString(m_HeadingMilliSeconds, typeof(PNFunctions));
            return propertyAdapter;
        }

        /// <summary>
        /// Adds three adapters once per container, keyed by the cyclic bandwidth text box id:
        /// bandwidth in milliseconds, bandwidth as a percentage of the send clock, and the maximum
        /// bandwidth label. None of them gets a set handler.
        /// </summary>
        public void CreatePropertyAdaptersRealtimeOptions(IConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            IPropertyContainer attributePropertyContainer = propertyContainer as IPropertyContainer;
            if (attributePropertyContainer == null)
            {
                return;
            }

            if (attributePropertyContainer.Properties == null ||
                !attributePropertyContainer.Properties.Contains(IdBandwidthForCyclicDataTextBox))
            {
                PropertyAdapterBase bandwidthForCyclicDataTextBoxAdapter = CreateThinPropertyAdapter(IdBandwidthForCyclicDataTextBox, typeof(string), GetHandlerBandwidthForCyclicDataTextBox, null);
                this.AddUnitTextValueProviderToPropertyAdapter(bandwidthForCyclicDataTextBoxAdapter, "Heading_Ms");
                propertyContainer.AddPropertyAdapter(bandwidthForCyclicDataTextBoxAdapter.PropertyName, bandwidthForCyclicDataTextBoxAdapter);

                ((ThinPropertyAdapter)bandwidthForCyclicDataTextBoxAdapter).PropertyValidationValidateValue =
                    SecondLevelValidationBandwidthForCyclicDataTextBox;

                PropertyAdapterBase bandwidthForCyclicDataTextBoxPercentageAdapter = CreateThinPropertyAdapter(IdBandwidthForCyclicPercentageTextBox, typeof(string), GetHandlerBandwidthForCyclicDataPercentageTextBox, null);
                this.AddUnitTextValueProviderToPropertyAdapter(bandwidthForCyclicDataTextBoxPercentageAdapter, "NT_Percentage");
                propertyContainer.AddPropertyAdapter(bandwidthForCyclicDataTextBoxPercentageAdapter.PropertyName, bandwidthForCyclicDataTextBoxPercentageAdapter);

                ((ThinPropertyAdapter)bandwidthForCyclicDataTextBoxPercentageAdapter).PropertyValidationValidateValue =
                    SecondLevelValidationBandwidthForCyclicPercentageTextBox;

                PropertyAdapterBase maxBandwidthCyclicDataLabelAdapter = CreateThinPropertyAdapter(IdMaxBandwidthCyclicDataLabel, typeof(string), GetHandlerMaxBandwidthCyclicDataLabel, null);
                propertyContainer.AddPropertyAdapter(maxBandwidthCyclicDataLabelAdapter.PropertyName, maxBandwidthCyclicDataLabelAdapter);

                // The sequence refreshes these three controls and the send clock combo box, but
                // only when an AcfSyncDomain exists.
                this.ExecuteCytatoAndSlcSequence(false, CytatoAndSlcCauser.None);
            }
        }

        /// <summary>
        /// Sets a localized unit label on thin adapters only; any other adapter is left unchanged.
        /// </summary>
        private void AddUnitTextValueProviderToPropertyAdapter(PropertyAdapterBase prop, string resourceKey)
        {
            if (prop is ThinPropertyAdapter thinPropertyAdapter)
            {
                thinPropertyAdapter.UnitTextValueProvider = () => new MultiLanguageString(resourceKey, typeof(PNFunctions));
            }
        }

        /// <summary>
        /// Adds a bool-typed adapter with no get or set handler for the domain settings button,
        /// once per container; DomainSettingsButtonCallback wires the button's click.
        /// </summary>
        private void CreatePropertyAdapterDomainSettingsButton(IConfigPropertyContainer propertyContainer)
        {
            IPropertyContainer attributePropertyContainer = propertyContainer as IPropertyContainer;
            if (attributePropertyContainer != null)
            {
                if (attributePropertyContainer.Properties == null || !attributePropertyContainer.Properties.Contains(IdDomainSettingsButton))
                {
                    PropertyAdapterBase domSettingsAdapter = CreateThinPropertyAdapter(IdDomainSettingsButton, typeof(bool), null, null);
                    propertyContainer.AddPropertyAdapter(domSettingsAdapter.PropertyName, domSettingsAdapter);
                }
            }
        }

        /// <summary>
        /// Preparation for the information of the GoToDialog.
        /// The SettingsId of the control to be focused and the TreeNodeId of its tree node are passed back to the client via
        /// methodData return object.
        /// </summary>
        /// <param name="methodData">
        /// IMethodData with expected parameter, And the result will be returned to the caller.
        /// </param>
        /// <param name="attributeName">
        /// The attribute name.
        /// </param>
        public static void SetGoToInformation(IMethodData methodData, string attributeName)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            string controlId = string.Empty;
            string treeId = string.Empty;

            // The prefix ends in a dot. For "PnIoSendClockFactor" the tree id becomes the prefix
            // followed by "sec_IoCommunicationHeader".
            string advancedSettingsSectionId = GetNameOfAdvancedOptions(methodData);

            switch (attributeName)
            {
                case "AdvancedOptions":
                    treeId = advancedSettingsSectionId + m_SectionIdIoCommunication;
                    break;
                case "PnIoSendClockFactor":
                    treeId = advancedSettingsSectionId + m_SectionIdIoCommunication;
                    break;
                case m_SubSectionIdInterfaceOptions:
                case "PnTcpKeepAlive":
                    treeId = advancedSettingsSectionId + m_SectionIdInterfaceOptions;
                    break;
                case m_SectionIdSynchronization:
                    treeId = advancedSettingsSectionId + m_SectionIdSynchronization;
                    break;
                case m_SectionIdRealtimeSettings:
                    treeId = advancedSettingsSectionId + m_SectionIdRealtimeSettings;
                    break;
                case m_SectionIdMediaRedundancy:
                    treeId = advancedSettingsSectionId + m_SectionIdMediaRedundancy;
                    break;
                default:
                    break;
            }

            // Attribute names with no matching case leave treeId empty, so ReturnValue is false
            // and no arguments are written; otherwise ControlId is written as an empty string.
            if (!string.IsNullOrEmpty(treeId))
            {
                methodData.Arguments["ControlId"] = controlId;
                methodData.Arguments["TreeNodeId"] = treeId;
                methodData.ReturnValue = true;
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }
        #endregion

        #region Control Callbacks

        /// <summary>
        /// Client callback for the goto container; it gets an image, a click handler and a tooltip
        /// only when address tailoring is enabled.
        /// </summary>
        public void NavigateToIOSystemPictureContainerCallBack(Control control)
        {
            if (control == null)
            {
                return;
            }
            if (m_addressTailoringEnabled)
            {
                this.InitializeGotoButton(control);
            }
        }
        #endregion Control Callbacks

        #region Dispose

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            // OnDialogDestroy also ends by calling this, so the view disposes itself when its
            // dialog is destroyed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Client callback for the domain settings button. With no sync domain, or while the
        /// command processor is busy, the button's adapter is disabled instead of wired; otherwise
        /// the control is kept and its Click leads to GotoPage.
        /// </summary>
        public void DomainSettingsButtonCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            ICommandProcessor commandProcessor = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            // This uses the re-resolving SyncDomain property. A command processor that cannot be
            // loaded counts as not busy.
            if (SyncDomain == null || (commandProcessor != null && commandProcessor.IsCommandBeingExecuted))
            {
                if (this[IdDomainSettingsButton] != null)
                {
                    this[IdDomainSettingsButton].Enable = false;
                }
            }
            else
            {
                // A control that is not this Button type gets no click handler.
                m_DomainSettingsButton = control as Button;
                if (m_DomainSettingsButton != null)
                {
                    m_DomainSettingsButton.Click += new EventHandler(this.OnDomainSettingsButtonPressed);
                }
            }
        }

        #endregion Dispose

        /// <summary>
        /// For the realtime settings anchor, takes that subtree from the dialog XML, sets localized
        /// headings and removes child pages that do not apply. Every other anchor is handled by the
        /// base implementation.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            XmlNode ioNode = null;
            if (anchorId == m_TreeNodeIdRealtimeSettings)
            {
                ioNode = this.GetXmlTreeHierarchyNode(this.GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='sec_RealtimeSettingsHeader']");
                ioNode.Attributes["text"].Value = Utility.GetResourceString("Heading_RealtimeSettings");

                // Nodes are collected first and removed after the loop, because removing children
                // from ioNode.ChildNodes while enumerating it would disturb the enumeration.
                List<XmlNode> childrenToRemove = new List<XmlNode>();

                foreach (XmlNode childNode in ioNode.ChildNodes)
                {
                    XmlAttribute nodeIdAttribute = childNode.Attributes["nodeID"];
                    if (nodeIdAttribute != null)
                    {
                        switch (nodeIdAttribute.Value)
                        {
                            case m_SectionIdIoCommunication:
                                childNode.Attributes["text"].Value = Utility.GetResourceString("Heading_IoCommunication");
                                break;
                            case m_SectionIdSynchronization:
                                // Delegated to a virtual method so a derived view can keep the
                                // page; this class's version always drops it.
                                this.RemoveSynchronizationPageIfUnnecessary(childrenToRemove, childNode);
                                break;
                            case m_SectionIdRealtimeOptions:
                                childNode.Attributes["text"].Value = Utility.GetResourceString("Heading_RealtimeOptions");
                                // The heading is set first, and the RemoveRealTimeOptionsFromIOC
                                // method then decides about removal with the removal list itself
                                // in hand.
                                this.RemoveRealTimeOptionsPageIfUnnecessary(childrenToRemove, childNode);
                                break;
                            case m_SectionIdRealtimeOptionsIrt:
                                // This view always removes the IRT realtime options page.
                                childrenToRemove.Add(childNode);
                                break;
                            case m_SectionIdMediaRedundancy:
                                this.RemoveMediaRedundancyIfNotSupported(childrenToRemove, childNode);
                                break;
                        }
                    }
                }

                foreach (XmlNode childNode in childrenToRemove)
                {
                    ioNode.RemoveChild(childNode);
                }
            }

            if (ioNode != null)
            {
                return new RequestedNodeInfo(ioNode);
            }

            return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        /// <summary>
        /// Adds the node to the removal list whenever both arguments are non-null.
        /// </summary>
        protected virtual void RemoveSynchronizationPageIfUnnecessary(IList<XmlNode> childrenToRemove, XmlNode childNode)
        {
            if ((childNode != null) && (childrenToRemove != null))
            {
                childrenToRemove.Add(childNode);
            }
        }


        /// <summary>
        /// Passes the removal list itself, not a copy, to the config object's
        /// RemoveRealTimeOptionsFromIOC method, so FillNodeInfo removes any entries that method
        /// adds.
        /// </summary>
        protected virtual void RemoveRealTimeOptionsPageIfUnnecessary(IList<XmlNode> childrenToRemove, XmlNode childNode)
        {
            IMethodData method = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "RemoveRealTimeOptionsFromIOC";

            method.Arguments["ChildNodeList"] = childrenToRemove;
            method.Arguments["RealTimeOptionsNode"] = childNode;

            ConfigObject.BaseActions.CallMethod(method);
        }

        #region Bustops
        /// <summary>
        /// Base adapters are created first, then those of the requested page. Page ids other than
        /// interface options, IO communication and the two realtime option ids get only the base
        /// adapters.
        /// </summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (pageId == m_SectionIdInterfaceOptions)
            {
                CreatePropertyAdaptersInterfaceOptions(propertyContainer);
            }
            else if (pageId == m_SectionIdIoCommunication)
            {
                this.CreatePropertyAdaptersIoCommunication(propertyContainer);
                this.CreatePropertyAdapterDomainSettingsButton(propertyContainer);
            }
            else if (pageId == m_SectionIdRealtimeOptions || pageId == m_SectionIdRealtimeOptionsIrt)
            {
                this.CreatePropertyAdaptersRealtimeOptions(propertyContainer);
            }
        }

        #endregion Bustops

        /// <summary>
        /// Subscribes to PnIoSendClockFactor changes, caches the synchronization-relevant connector
        /// when IO connectors exist, and reads the address tailoring state used by
        /// GetClientCallbacks and the goto callback.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            if (ConfigObject != null)
            {
                ConfigObject.Events.RegisterAttributeChanged(AttributeIds.PnIoSendClockFactor.ToString(), this.OnPnIoSendClockFactorChanged);

                if (NavigationUtilities.GetIOConnectors(ConfigObject.CoreObject).Count > 0)
                {
                    m_IoConnector = NavigationUtilities.GetSyncronizationRelevantConnector(ConfigObject)?.GetConfigObject();
                }
            }

            CheckAddressTailoring();
        }

        /// <summary>
        /// Reverses OnDialogInitialized: it unsubscribes the send clock handler, detaches and
        /// disposes the domain settings button, clears the controller and disposes this view.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy();

            if (ConfigObject != null)
            {
                ConfigObject.Events.UnregisterAttributeChanged("PnIoSendClockFactor", this.OnPnIoSendClockFactorChanged);
            }

            if (m_DomainSettingsButton != null)
            {
                m_DomainSettingsButton.Click -= new System.EventHandler(this.OnDomainSettingsButtonPressed);
                m_DomainSettingsButton.Dispose();
                m_DomainSettingsButton = null;
            }

            m_IOController = null;

            // The button field is already null by now, so Dispose(bool) does not dispose it a
            // second time.
            this.Dispose();
        }

        /// <summary>
        /// Maps callback target ids to this instance. The goto target is added only with address
        /// tailoring enabled; the domain settings target is always added.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            IDictionary<string, object> clientCallbacks = base.GetClientCallbacks();
            if (this.m_addressTailoringEnabled)
            {
                clientCallbacks.Add(m_GotoIOSystemPictureTargetID, this);
            }

            clientCallbacks.Add("DomainSettingsButtonTargetId", this);

            return clientCallbacks;
        }

        /// <summary>
        /// Adds nothing beyond the base template preparation.
        /// </summary>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);
        }

        /// <summary>
        /// Runs the Cytato and SLC sequence for the sync domain and then refreshes the four
        /// dependent controls. Without an AcfSyncDomain nothing happens, and the controls are not
        /// refreshed either.
        /// </summary>
        protected virtual void ExecuteCytatoAndSlcSequence(bool force, CytatoAndSlcCauser causer)
        {
            if (m_AcfSyncDomain == null)
            {
                return;
            }

            // With force set, only the SLC counters of the address containers are increased. The
            // causer argument is then ignored and m_CytatoAndSlcCauser keeps its previous value.
            if (force)
            {
                m_SyncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
            }
            else
            {
                // Unforced run. A zero result leaves m_CytatoAndSlcCauser unchanged.
                long result = m_AcfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, (byte)31);
                if (result != 0)
                {
                    // On an overrun the previous causer is kept unless a specific one is given, so
                    // a run with None does not erase it; within the budget the causer is reset to
                    // None.
                    if (m_AcfSyncDomain.CalculatedBandwidthForCyclic > m_AcfSyncDomain.MaxBandwidthForCyclic)
                    {
                        if (causer != CytatoAndSlcCauser.None)
                        {
                            m_CytatoAndSlcCauser = causer;
                        }
                    }
                    else
                    {
                        m_CytatoAndSlcCauser = CytatoAndSlcCauser.None;
                    }
                }
            }

            // Both paths refresh these four controls so they show the recomputed values.
            RefreshControl(IdSendClockComboBox);
            RefreshControl(IdBandwidthForCyclicDataTextBox);
            RefreshControl(IdBandwidthForCyclicPercentageTextBox);
            RefreshControl(IdMaxBandwidthCyclicDataLabel);
        }

        /// <summary>
        /// Fills the combo box with one entry per supported factor, using the factor times 1/32 as
        /// formatted by GetUpdateTimeFormatted for both name and value (factors 32 and 64 give 1 ms
        /// and 2 ms), then forces a NamedValuesChanged refresh. Does nothing if the control is
        /// absent.
        /// </summary>
        protected virtual void InitializeSendClockComboBox()
        {
            if (this[IdSendClockComboBox] != null)
            {
                List<NamedValue> sendClocks = new List<NamedValue>();

                foreach (long sendClockFactor in SupportedSendClockFactors)
                {
                    string valueS = AttributeUtilities.GetUpdateTimeFormatted(System.Convert.ToSingle(sendClockFactor) * m_SendClockGetFactor);
                    sendClocks.Add(new NamedValue(valueS, valueS));
                }

                // Entries are ordered by their formatted text, not by the numeric factor.
                this[IdSendClockComboBox].NamedValues = (from p in sendClocks orderby p.Value select p).ToList();
                this[IdSendClockComboBox].Refresh(PropertyChangedReason.NamedValuesChanged, true);
            }
        }

        /// <summary>
        /// Runs once. With disposing, it detaches the goto click handler before disposing the
        /// container, then disposes the wrapper and the not-yet-disposed button. In every case it
        /// clears the references and marks the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_NavigateToIOSystemGraphicsContainer != null && !m_NavigateToIOSystemGraphicsContainer.IsDisposed)
                {
                    m_NavigateToIOSystemGraphicsContainer.Click -= this.OnNavigateIOSystemSettingsButtonPressed;

                    m_NavigateToIOSystemGraphicsContainer.Dispose();
                }

                m_PnIOIFCentralBLWrapper?.Dispose();

                // The expression is true only for a non-null button that is not yet disposed; a
                // null button yields false.
                if (!m_DomainSettingsButton?.IsDisposed ?? false)
                {
                    m_DomainSettingsButton.Dispose();
                }
            }

            m_PnIOIFCentralBLWrapper = null;
            m_DomainSettingsButton = null;
            m_NavigateToIOSystemGraphicsContainer = null;
            m_ViewContext = null;
            m_IsDisposed = true;
        }

        /// <summary>
        /// Adds the device exchange and allow-overwrite checkbox adapters, plus the use-RSI adapter
        /// when the RSI feature is enabled, each once per container. All three share
        /// InterfaceOptionsDescriptionProvider for undo texts.
        /// </summary>
        internal void CreatePropertyAdaptersInterfaceOptions(IConfigPropertyContainer propertyContainer)
        {
            IPropertyContainer attributePropertyContainer = propertyContainer as IPropertyContainer;
            if (attributePropertyContainer == null)
            {
                return;
            }

            if (attributePropertyContainer.Properties == null || !attributePropertyContainer.Properties.Contains(IdDeviceExchangeCheckBox))
            {
                PropertyAdapterBase deviceExchangeCheckBoxAdapter = CreateThinPropertyAdapter(
                    IdDeviceExchangeCheckBox,
                    typeof(bool),
                    GetHandlerDeviceExchangeCheckBox,
                    SetHandlerDeviceExchangeCheckBox,
                    null,
                    SecondLevelValidationDeviceExchangeCheckBox);

                deviceExchangeCheckBoxAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.AddPropertyAdapter(deviceExchangeCheckBoxAdapter.PropertyName, deviceExchangeCheckBoxAdapter);

                RegisterForAttributeChange(AttributeIds.PnIoExchangeWithoutMMC.ToString(), deviceExchangeCheckBoxAdapter);

                // PnIoExchangeWithoutMMC is read only to check access; if it cannot be read, the
                // checkbox is disabled.
                AttributeAccessCode accessCode = new AttributeAccessCode();
                ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnIoExchangeWithoutMMC.ToString(), accessCode, 0);
                if (!accessCode.IsOkay)
                {
                    deviceExchangeCheckBoxAdapter.Enable = false;
                }
            }

            if (!attributePropertyContainer.Properties.Contains(IdPnAllowOverwriteNoIActiveCheckBox))
            {
                PropertyAdapterBase allowOverwriteCheckBoxAdapter = CreateThinPropertyAdapter(
                    IdPnAllowOverwriteNoIActiveCheckBox,
                    typeof(bool),
                    GetHandlerPnAllowOverwriteNoIActiveCheckBox,
                    SetHandlerPnAllowOverwriteNoIActiveCheckBox,
                    null,
                    SecondLevelValidationPnAllowOverwriteNoIActiveCheckBox);
                allowOverwriteCheckBoxAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.AddPropertyAdapter(allowOverwriteCheckBoxAdapter.PropertyName, allowOverwriteCheckBoxAdapter);

                RegisterForAttributeChange(AttributeIds.PnAllowOverwriteNoIActive.ToString(), allowOverwriteCheckBoxAdapter);
                // Runs after the adapter is added so that this[...] finds it. With device exchange
                // off, or the allow-overwrite attribute not found, the checkbox is forced to false
                // and disabled.
                SetStatusPnAllowOverwriteNoIActiveCheckBox(BLWrapper.GetDeviceExchange());

                AttributeAccessCode accessCode = new AttributeAccessCode();
                ConfigObject.AttributeAccess.GetAnyAttribute(
                    AttributeIds.PnAllowOverwriteNoISupported.ToString(),
                    accessCode,
                    false);
                // If PnAllowOverwriteNoISupported cannot be read, the checkbox is disabled, even
                // when SetStatusPnAllowOverwriteNoIActiveCheckBox has just enabled it.
                if (!accessCode.IsOkay)
                {
                    allowOverwriteCheckBoxAdapter.Enable = false;
                }
            }

            // The RSI checkbox is added only while the feature switch is on, and it goes in
            // through TryAddPropertyAdapter.
            if (!attributePropertyContainer.Properties.Contains(IdUseRsiProtocolCheckbox)
                && FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                PropertyAdapterBase useRsiCheckBoxAdapter = CreateThinPropertyAdapter(
                    IdUseRsiProtocolCheckbox,
                    typeof(bool),
                    GetHandlerUseRsiProtocolCheckbox,
                    SetHandlerUseRsiProtocolCheckbox);

                useRsiCheckBoxAdapter.DescriptionProvider = InterfaceOptionsDescriptionProvider;
                propertyContainer.TryAddPropertyAdapter(useRsiCheckBoxAdapter.PropertyName, useRsiCheckBoxAdapter);

                RegisterForAttributeChange("PnIoUseRsiProtocol", useRsiCheckBoxAdapter);
            }
        }

        /// <summary>
        /// Queues the media redundancy page for removal when MrpSupported is false.
        /// </summary>
        private void RemoveMediaRedundancyIfNotSupported(ICollection<XmlNode> childrenToRemove, XmlNode childNode)
        {
            if (!MrpSupported)
            {
                childrenToRemove.Add(childNode);
            }
        }

        #region Synchronization

        #region Send Clock
        /// <summary>
        /// Sets the combo box enable state, then returns the value. It is disabled without an IO
        /// controller. With a sync domain component, it is enabled when the controller's raw
        /// PnIrtSyncRole byte is 1 or no participant is synchronized. Without one, the state is
        /// left as is.
        /// </summary>
        private object GetHandlerSendClockComboBox(PropertyAdapterBase info)
        {
            if (m_IOController == null)
            {
                this[IdSendClockComboBox].Enable = false;
            }
            else
            {
                if (m_AcfSyncDomain != null)
                {
                    bool thisNodeSynchronizedMaster = this.IOController.AttributeAccess.GetAnyAttribute<byte>(AttributeIds.PnIrtSyncRole.ToString(), new AttributeAccessCode(), 0) == 1;
                    this[IdSendClockComboBox].Enable = thisNodeSynchronizedMaster || !this.SomeParticipantsSynchronized;
                }
            }

            // The transient factor wins; only when it is -1 is the stored attribute read. Factor
            // 64 is shown as 64 * 0.03125 = 2 ms.
            long sendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(ConfigObject, 0);
            if (sendClockFactor == -1)
            {
                sendClockFactor = ConfigObject.AttributeAccess.GetAnyAttribute<long>(AttributeIds.PnIoSendClockFactor.ToString(), new AttributeAccessCode(), -1);
            }

            return AttributeUtilities.GetUpdateTimeFormatted(Convert.ToSingle(sendClockFactor, CultureInfo.InvariantCulture) * m_SendClockGetFactor);
        }

        /// <summary>
        /// Reads the selected millisecond text as a factor, writes it to the IO system, runs the
        /// forced sequence and pushes the factor to synchronized controllers. It then requests a
        /// global external communication refresh and refreshes the combo box. Empty text does
        /// nothing.
        /// </summary>
        private void SetHandlerSendClockComboBox(PropertyAdapterBase info, object value)
        {
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            // Text "0.5" gives 0.5 * 32 = 16. Convert.ToInt32 rounds the product to the nearest
            // integer, with ties to even.
            int sValue = Convert.ToInt32(Convert.ToSingle(value, CultureInfo.InvariantCulture) * m_SendClockSetFactor);

            Utility.SetSendClockIosystem(ConfigObject, sValue);

            // The forced run comes after the IO system factor is written and before the
            // controllers are updated.
            this.ExecuteCytatoAndSlcSequence(true, CytatoAndSlcCauser.SendClockChange);

            SetSendClockOnControllers(sValue);

            ICommandProcessor commandProcessor = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            if (commandProcessor != null)
            {
                // If the command processor or the command cannot be obtained, the refresh is
                // skipped silently.
                ICommand command = commandProcessor.CreateCommand("Hwcn.Application.Profinet.ExternalICommunicationRefresh");
                if (command != null)
                {
                    command.Arguments.Add("GlobalRefresh", true);
                    commandProcessor.Execute(command);
                }
            }

            this.RefreshControl(IdSendClockComboBox);
        }

        /// <summary>
        /// Passes the factor to the sync domain component only when that component exists, the
        /// factor is positive and the domain reports synchronized participants; zero or negative
        /// factors are ignored.
        /// </summary>
        private void SetSendClockOnControllers(int sendClockFactor)
        {
            if ((m_AcfSyncDomain != null) && (sendClockFactor > 0))
            {
                var synchronizedDomain = (AcfSyncDomain)m_AcfSyncDomain;
                if ((synchronizedDomain != null) && (synchronizedDomain.SomeParticipantsSynchronized))
                {
                    m_AcfSyncDomain.ChangeSendClockFactor(sendClockFactor);
                }
            }
        }

        /// <summary>
        /// Provides second level validation for the send clock.
        /// </summary>
        /// <param name="inputValue">String value to validate.</param>
        /// <param name="typeContext">ITypeContext object contains context information.</param>
        /// <param name="cultureInfo">CultureInfo of the string.</param>
        /// <param name="errorInfo">The IErrorInfo object that contains detailed error information such as Description, Type of error.</param>
        /// <returns>Returns false if the send clock is not supported; otherwise true.</returns>
        protected virtual bool SecondLevelValidationSendClockComboBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Empty or whitespace input passes. Other input is read as milliseconds (1.5 gives
            // factor 48). Only an input of -1 or a factor outside SupportedSendClockFactors
            // returns false; the later checks report through errorInfo and still return true.
            if (!string.IsNullOrWhiteSpace(inputValue?.ToString()))
            {
                long sValue = Convert.ToInt64(Convert.ToSingle(inputValue, CultureInfo.InvariantCulture) * m_SendClockSetFactor);
                bool isValid = this.SupportedSendClockFactors.Contains(sValue);

                // errorInfo is checked only after the factor has been computed, and not at all for
                // empty input.
                if (errorInfo == null)
                {
                    throw new ArgumentNullException("errorInfo");
                }

                if (Convert.ToSingle(inputValue, CultureInfo.InvariantCulture) == m_SendClockFactorErrorValue || !isValid)
                {
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorSendClockNotValid");
                    errorInfo.ErrorState = ErrorState.Error;

                    return false;
                }

                // When the dirty flag component is unavailable, PossibleSendClockFactors is empty,
                // so every non-empty value reaches this error.
                if (!this.PossibleSendClockFactors.Contains(sValue))
                {
                    // intentional. empty bl container, no dirty flag possibilities.
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorSendClockNotValid");
                    errorInfo.ErrorState = ErrorState.Error;

                    return true;
                }

                // In case we have a device with a lower performance demand the resulting send clock would be to low for us
                bool isValidResultingSendClock = true;

                // Checks the CPU's own supported factors only when this interface's position
                // number equals the CPU's isochronous synchronization mode value.
                IConfigObject cpu = NavigationUtilities.GetCpu(ConfigObject);
                if (cpu != null)
                {
                    int positionNumber = ConfigObject.CoreObject.GetPositionNumber();
                    int syncMode = cpu.ConfigObject.CoreObject.GetPnIsoSynchronizationMode();

                    // Only check allowed send clocks of CPU if CPU is the isochronous one
                    if (positionNumber == syncMode)
                    {
                        isValidResultingSendClock = Utility.GetSupportedSendClockFactors(ConfigObject).Contains(sValue);

                        if (!isValidResultingSendClock)
                        {
                            errorInfo.ErrorDescription = string.Format(
                                CultureInfo.InvariantCulture, 
                                Utility.GetResourceString("Msg_SendClock_Not_Supported_at_Isochronous_CPU"), 
                                cpu.GetName(),
                                inputValue);

                            errorInfo.ErrorState = ErrorState.Error;

                            return true;
                        }
                    }
                }

                IConfigBase ioController = NavigationUtilities.GetIOController(ConfigObject);

                // In case the controller is a NonPgPc and it is set to no Parametrization (MaxCommDevice CPU+CP i.e. the PN connector
                // the device is connected to, is SSL) then the device behaves like it is CONv2. Then an uneven send clock is invalid.
                bool parameterizationDeviceDecentral = Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeIds.PnPdevParametrizationDecentral.ToString(), new AttributeAccessCode(), 0));
                if (Utility.IsUnevenSendclock(ConfigObject, sValue) && !parameterizationDeviceDecentral
                    && ioController.GetAdjustedSyncRole() == AttributeValues.PnIrtSyncRole.noSync)
                {
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorSendClockNotValid");
                    errorInfo.ErrorState = ErrorState.Error;
                    return true;
                }

                // Two checks need both the sync domain component and the controller. For a sync
                // master, the domain's own factor must be among the possible ones. A bandwidth
                // overrun recorded for a send clock change is also reported here.
                if (m_AcfSyncDomain != null && m_IOController != null)
                {
                    if (m_IOController.GetAdjustedSyncRole() == AttributeValues.PnIrtSyncRole.syncMaster && m_AcfSyncDomain != null)
                    {
                        long sendclockFromAcsSyncDomain = m_AcfSyncDomain.SendClockFactor;
                        if (!this.PossibleSendClockFactors.Contains(sendclockFromAcsSyncDomain))
                        {
                            errorInfo.ErrorDescription = string.Format(
                                Utility.GetResourceString("Msg_ValidationErrorSendClockNotApplicable"),
                                m_SyncDomain.GetName(),
                                ConfigObject.GetSubmoduleNameWithContainer());
                            errorInfo.ErrorState = ErrorState.Error;
                            return true;
                        }
                    }

                    // This error does not return early, but the method returns true either way.
                    if (m_CytatoAndSlcCauser == CytatoAndSlcCauser.SendClockChange && m_AcfSyncDomain.CalculatedBandwidthForCyclic > m_AcfSyncDomain.MaxBandwidthForCyclic)
                    {
                        errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorSendClockForCyclic");
                        errorInfo.ErrorState = ErrorState.Error;
                    }
                }
            }

            return true;
        }

        private void OnPnIoSendClockFactorChanged(Object sender, ConfigObjectEventArgs e)
        {
            // Is executed at delete a line and while changing the subnet via drag and drop.
            // During the change the subnet the new AddressContainer is created by Undo, but not fully filled with attributes.
            // So only react then if the change is done by an Undo.
            if (e.CreatedDuringUndo)
            {
                // Reads the factor from the changed object (0 if unreadable) and stores it as the
                // transient factor, which GetHandlerSendClockComboBox prefers over the stored
                // attribute.
                long pnIoSendClockFactor = e.ConfigObject.AttributeAccess.GetAnyAttribute<long>(AttributeIds.PnIoSendClockFactor.ToString(), new AttributeAccessCode(), 0);
                AttributeUtilities.SetTransientPnSendClockFactor(ConfigObject, pnIoSendClockFactor);
                this.ExecuteCytatoAndSlcSequence(true, CytatoAndSlcCauser.SendClockChange);
            }
        }
        #endregion
        #endregion

        #region Advanced Settings
        private object GetHandlerDeviceExchangeCheckBox(PropertyAdapterBase info)
        {
            return this.BLWrapper.GetDeviceExchange();
        }

        /// <summary>
        /// The value is stored as a uint (true becomes 1), and the allow-overwrite checkbox is then
        /// enabled or forced off to match.
        /// </summary>
        private void SetHandlerDeviceExchangeCheckBox(PropertyAdapterBase info, object value)
        {
            uint boolValue = Convert.ToUInt32(value);
            this.BLWrapper.SetDeviceExchange(boolValue);
            SetStatusPnAllowOverwriteNoIActiveCheckBox(boolValue != 0U);
        }

        /// <summary>
        /// Null input fails. Otherwise the wrapper's verdict only fills in the error text and
        /// state, and true is returned in both cases.
        /// </summary>
        private bool SecondLevelValidationDeviceExchangeCheckBox(
                object inputValue,
                ITypeDescriptorContext typeContext,
                CultureInfo cultureInfo,
                IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                return false;
            }

            if (BLWrapper.SecondLevelValidationDeviceExchange((bool)inputValue) == PnIOIFCentralBLWrapper.DeviceExchange.ValidationErrorDeviceExchange)
            {
                errorInfo.ErrorDescription = string.Format(Utility.GetResourceString("Msg_ValidationError_DeviceExchangeCheckBox"));
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            return true;
        }

        private object GetHandlerPnAllowOverwriteNoIActiveCheckBox(PropertyAdapterBase info)
        {
            return this.BLWrapper.GetPnAllowOverwriteNoIActive();
        }

        /// <summary>
        /// The value is cast straight to bool before being handed to the wrapper.
        /// </summary>
        private void SetHandlerPnAllowOverwriteNoIActiveCheckBox(PropertyAdapterBase info, object value)
        {
            bool boolValue = (bool)value;
            this.BLWrapper.SetPnAllowOverwriteNoIActive(boolValue);
        }

        /// <summary>
        /// Same pattern as the device exchange validation: null fails, and a wrapper error is
        /// reported through errorInfo while returning true.
        /// </summary>
        private bool SecondLevelValidationPnAllowOverwriteNoIActiveCheckBox(
                object inputValue,
                ITypeDescriptorContext typeContext,
                CultureInfo cultureInfo,
                IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                return false;
            }

            if (BLWrapper.SecondLevelValidationPnAllowOverwriteNoIActive((bool)inputValue) == PnIOIFCentralBLWrapper.PnAllowOverwrite.ValidationErrorPnAllowOverwrite)
            {
                errorInfo.ErrorDescription = string.Format(Utility.GetResourceString("Msg_ValidationError_AllowOverwriteCheckBox"));
                errorInfo.ErrorState = ErrorState.Error;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Both RSI handlers delegate to the RSI wrapper; the setter passes the raw value through
        /// unchanged.
        /// </summary>
        private object GetHandlerUseRsiProtocolCheckbox(PropertyAdapterBase info)
        {
            return m_UseRsiProtocolBLWrapper.GetUseRsiProtocol();
        }

        public void SetHandlerUseRsiProtocolCheckbox(PropertyAdapterBase info, object value)
        {
            m_UseRsiProtocolBLWrapper.SetUseRsiProtocol(value);
        }
        #endregion

        #region Realtime Options
        /// <summary>
        /// Calculated cyclic bandwidth from the wrapper with three decimals in invariant culture,
        /// so 0.25 becomes "0.250".
        /// </summary>
        private object GetHandlerBandwidthForCyclicDataTextBox(PropertyAdapterBase info)
        {
            return this.BLWrapper.GetCalcBandwidthForCyclicioData().ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Bandwidth as a percentage of one send clock period: 100 * bandwidth / (factor / 32). The
        /// factor comes from the sync domain component when positive, else from the attribute,
        /// defaulting to 32. Bandwidth 0.25 with factor 32 gives 25, shown as "25.000"; without the
        /// component the result is "0.000".
        /// </summary>
        private object GetHandlerBandwidthForCyclicDataPercentageTextBox(PropertyAdapterBase info)
        {
            float percentage = 0;
            if (m_AcfSyncDomain != null)
            {
                float bandwithForCyclic = this.BLWrapper.GetCalcBandwidthForCyclicioData();
                long sendClockFactor = m_AcfSyncDomain.SendClockFactor > 0 ? m_AcfSyncDomain.SendClockFactor :
                    ConfigObject.AttributeAccess.GetAnyAttribute<long>(AttributeIds.PnIoSendClockFactor.ToString(), new AttributeAccessCode(), 32);
                percentage = 100 * bandwithForCyclic / (sendClockFactor * m_SendClockGetFactor);
            }

            return percentage.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reports an error when no causer is recorded, a sync domain component exists and the
        /// calculated bandwidth times 1,000,000 exceeds MaxBandwidthForCyclic. Empty input skips
        /// the check. The result is always true, so the error shows only through errorInfo.
        /// </summary>
        private bool SecondLevelValidationBandwidthForCyclicDataTextBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (!string.IsNullOrEmpty(inputValue.ToString()))
            {
                if (m_CytatoAndSlcCauser == CytatoAndSlcCauser.None && m_AcfSyncDomain != null && this.BLWrapper.GetCalcBandwidthForCyclicioData() * m_MicroSecondsDivisor > m_AcfSyncDomain.MaxBandwidthForCyclic)
                {
                    errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorBandwidthForCyclic");
                    errorInfo.ErrorState = ErrorState.Error;
                }
            }

            return true;
        }

        /// <summary>
        /// Shares the same rule, so both bandwidth boxes show the same error.
        /// </summary>
        private bool SecondLevelValidationBandwidthForCyclicPercentageTextBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return this.SecondLevelValidationBandwidthForCyclicDataTextBox(inputValue, typeContext, cultureInfo, errorInfo);
        }

        /// <summary>
        /// Inserts the wrapper's maximum bandwidth, formatted with three decimals, into the
        /// Heading_MaxBandwidth resource text.
        /// </summary>
        private object GetHandlerMaxBandwidthCyclicDataLabel(PropertyAdapterBase info)
        {
            float maxBanwidth = this.BLWrapper.GetMaxBandwidthForCyclicIoData();
            return string.Format(Utility.GetResourceString("Heading_MaxBandwidth"), maxBanwidth.ToString("0.000", CultureInfo.InvariantCulture));
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Accepts only a GraphicsContainer, then sets its goto image, click handler and tooltip;
        /// Dispose(bool) detaches the handler.
        /// </summary>
        private void InitializeGotoButton(Control control)
        {
            m_NavigateToIOSystemGraphicsContainer = control as GraphicsContainer;
            if (m_NavigateToIOSystemGraphicsContainer != null)
            {
                m_NavigateToIOSystemGraphicsContainer.Image = new global::System.Drawing.Bitmap(PNFunctions.ICO_PE_Goto);
                m_NavigateToIOSystemGraphicsContainer.Click += new EventHandler(this.OnNavigateIOSystemSettingsButtonPressed);

                #region Add Tooltip to Navigation Goto Button
                this.AddToolTipToNavigationButton();
                #endregion
            }
        }

        private void AddToolTipToNavigationButton()
        {
            string toolTip = string.Empty;
            // The localized navigation text is the first argument; the second text stays empty.
            ToolTipInfo info = new ToolTipInfo(new MultiLanguageString("Tooltip_NavigateToIOSystemButton", typeof(PNFunctions)).ToString(), toolTip);
            info.SetToolTip(m_NavigateToIOSystemGraphicsContainer);
        }

        /// <summary>
        /// Event handler that reruns the unforced sequence without a causer.
        /// </summary>
        private void OnSlcCounterChanged(Object sender, ConfigObjectEventArgs e)
        {
            this.ExecuteCytatoAndSlcSequence(false, CytatoAndSlcCauser.None);
        }

        /// <summary>
        /// Handler that invoked when navigation button pressed.
        /// This function navigate to I/O system.
        /// </summary>
        /// <param name="sender">sender object (graphics container object)</param>
        /// <param name="e">event args</param>
        private void OnNavigateIOSystemSettingsButtonPressed(object sender, EventArgs e)
        {
            IConfigBase ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ConfigObject);

            if (ioSystem == null)
            {
                return;
            }

            // Navigates to the IO system's general header in the LogicalNet view, using the view
            // context saved at construction.
            GeneralUtilities.GotoSection(ioSystem.CoreObject, "sec_IOSystemGeneralHeader", string.Empty, m_ViewContext, "LogicalNet", m_IdFrameGroupManager);
        }

        private void OnDomainSettingsButtonPressed(object sender, EventArgs e)
        {
            // Opens the sync domain page; GotoPage only requires this parameter to be non-empty.
            this.GotoPage("PnIoSendClockFactor");
        }

        /////<summary>
        ///// Create the message.
        /////</summary>
        /////<param name="source">Source object.</param>
        /////<param name="messageId">Message resource key.</param>
        /////<param name="parameters">Paramters for message string.</param>
        private void CreateMessage(IConfigBase source, string messageId, string[] parameters)
        {
            IFeedbackContext feedbackContext = ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
            object[] messageParameters = new object[] { source.GetParent().GetName() };
            if (parameters != null)
            {
                int tmp = messageParameters.Length;
                Array.Resize(ref messageParameters, tmp + parameters.Length);
                parameters.CopyTo(messageParameters, tmp);
            }

            feedbackContext.Log(
                "PnFunctionsInterfaceSubmodulesFeedback",
                messageId,
                DisplayStrategy.Automatic,
                new MessageCellParameters(null, string.Empty, false, messageParameters));
        }

        /// <summary>
        /// Description is only used in the next Undo and Redo commands.
        /// </summary>
        /// <param name="propertyAdapter">Current property adapter.</param>
        /// <param name="command">Executed command.</param>
        /// <param name="simpleDescription">Property provider for combobox is implemented.</param>
        /// <param name="detailedDescription">Property provider for combobox is implemented.</param>
        /// <param name="tooltipText">Property provider for combobox is implemented.</param>
        private void IOCommunicationDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Without a command every text is "default". Only the send clock adapter gets the
            // Undo_Modify text, built from the send clock heading, the interface heading and this
            // object's name.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            object[] descriptionArguments = new object[] { null, new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions)), ConfigObject.GetName() };
            if (propertyAdapter.PropertyName == IdSendClockComboBox)
            {
                descriptionArguments[0] = Utility.GetResourceString("Heading_SendClock");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), descriptionArguments);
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

        /// <summary>
        /// Description is only used in the next Undo and Redo commands.
        /// </summary>
        /// <param name="propertyAdapter">Current property adapter.</param>
        /// <param name="command">Executed command.</param>
        /// <param name="simpleDescription">Property provider for combobox is implemented.</param>
        /// <param name="detailedDescription">Property provider for combobox is implemented.</param>
        /// <param name="tooltipText">Property provider for combobox is implemented.</param>
        private void InterfaceOptionsDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            object[] descriptionArguments = new object[] { null, new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions)), ConfigObject.GetName() };
            // The first description argument is picked per checkbox; any other adapter falls back
            // to "default" texts.
            if (propertyAdapter.PropertyName == IdDeviceExchangeCheckBox)
            {
                descriptionArguments[0] = Utility.GetResourceString("Heading_DeviceExchangeMode");
            }
            else if (propertyAdapter.PropertyName == IdPnAllowOverwriteNoIActiveCheckBox)
            {
                descriptionArguments[0] = Utility.GetResourceString("Heading_AllowOverwriteNoIActive");
            }
            else if (propertyAdapter.PropertyName == IdUseRsiProtocolCheckbox)
            {
                descriptionArguments[0] = Utility.GetResourceString("Heading_UseRsiProtocol");
            }
            else
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), descriptionArguments);
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }

        /// <summary>
        /// Address tailoring counts as enabled only when PnIoAddressTailoring and
        /// PnIoAddressTailoringEnabled can both be read and both are true.
        /// </summary>
        private void CheckAddressTailoring()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool addressTailoring = ConfigObject.AttributeAccess.GetAnyAttribute(AttributeIds.PnIoAddressTailoring.ToString(), accessCode, false);

            AttributeAccessCode accessCode2 = new AttributeAccessCode();
            bool isAddessTailoringEnabled = ConfigObject.AttributeAccess.GetAnyAttribute(AttributeIds.PnIoAddressTailoringEnabled.ToString(), accessCode2, false);

            m_addressTailoringEnabled = (accessCode.IsOkay && accessCode2.IsOkay) & addressTailoring & isAddessTailoringEnabled;
        }

        /// <summary>
        /// Opens the subnet linked to the sync domain and focuses the domain's section header:
        /// domain number 2 gives "secSync_2_MainHeader". Does nothing without a view context or
        /// with an empty parameter.
        /// </summary>
        protected void GotoPage(string gotoParameter)
        {
            if (ViewContext != null && !string.IsNullOrEmpty(gotoParameter))
            {
                int result = DomainManagementUtility.GetNumberOfDomain(SyncDomain, SyncDomain.GetName());
                var subnet = DomainData.Subnet;
                ICoreObject sCoreObject = SyncDomain.CoreObject.GetLinkedObject(subnet);
                string focusAnchor = "secSync_" + result + "_MainHeader";

                GeneralUtilities.GotoSection(sCoreObject, focusAnchor, string.Empty, ViewContext, "LogicalNet", m_IdFrameGroupManager);
            }
        }

        /// <summary>
        /// Keeps the allow-overwrite checkbox in line with device exchange. When the attribute is
        /// not found or device exchange is off, the value is forced to false, refreshed and
        /// disabled; otherwise the checkbox is made editable and enabled. An absent control is
        /// ignored.
        /// </summary>
        private void SetStatusPnAllowOverwriteNoIActiveCheckBox(bool deviceExchangeEnabled)
        {
            if (this[IdPnAllowOverwriteNoIActiveCheckBox] == null)
            {
                return;
            }

            if (!this.BLWrapper.IsPnAllowOverwriteNoIActiveAttributeFound() || !deviceExchangeEnabled)
            {
                this[IdPnAllowOverwriteNoIActiveCheckBox].PropertyValue = false;
                this[IdPnAllowOverwriteNoIActiveCheckBox].Refresh(PropertyChangedReason.Forced, false);
                this[IdPnAllowOverwriteNoIActiveCheckBox].Enable = false;
            }
            else
            {
                this[IdPnAllowOverwriteNoIActiveCheckBox].ReadOnly = false;
                this[IdPnAllowOverwriteNoIActiveCheckBox].Enable = true;
            }
        }
        #endregion Helpers

        /// <summary>
        /// Returns the section prefix: the AdvancedOptions attribute id when the config object
        /// exposes that composite attribute, otherwise "ParameterAdvancedOptionsMenu", followed by
        /// a dot in both cases.
        /// </summary>
        private static string GetNameOfAdvancedOptions(IMethodData methodData)
        {
            string advancedSettingsSectionId = AttributeIds.AdvancedOptions.ToString();
            AttributeAccessCode advancedOptionsAttributeAccessCode = new AttributeAccessCode();
            methodData.ConfigObject?.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(advancedSettingsSectionId, advancedOptionsAttributeAccessCode, null);
            if (!advancedOptionsAttributeAccessCode.IsOkay)
            {
                advancedSettingsSectionId = "ParameterAdvancedOptionsMenu";
            }

            return $"{advancedSettingsSectionId}.";
        }

        /// <summary>
        /// Created in the constructor; backs the use-RSI checkbox get and set handlers.
        /// </summary>
        private UseRsiProtocolBLWrapper m_UseRsiProtocolBLWrapper;
    }
}
