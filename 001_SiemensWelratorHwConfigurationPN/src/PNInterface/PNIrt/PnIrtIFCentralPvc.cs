/*
 * Drives the parts of the PROFINET interface dialog that handle IRT synchronization and send-clock
 * alignment for a central interface, on top of PnIOIFCentralPvc. FillNodeInfo and
 * PrepareXmlTemplate trim the dialog tree and template to what the interface supports.
 * CreatePropertyAdaptersForPage and CreatePropertyAdaptersIoCommunication then register thin
 * property adapters whose handlers read and write attributes on ConfigObject and the IO
 * controller, and on its synchronized IO devices when the RT class changes. Capability lists are
 * read lazily from Xdd attributes into fields shared by the template, adapter and handler code,
 * and OnDialogDestroy clears them. Changing the sync role or RT class reruns
 * ExecuteCytatoAndSlcSequence and rebuilds the send-clock choices. Send-clock alignment stores the
 * position number of a leading sibling interface and limits local send clocks to that clock
 * divided by a power of two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    public class PnIrtIFCentralPvc : PnIOIFCentralPvc
    {
        #region Widget Ids

        /// <summary>
        /// Each ID is ControlPrefix plus a fixed control name. The name part has to match the
        /// control IDs in the dialog template, because PrepareXmlTemplate and the this[...] lookups
        /// find controls by these IDs.
        /// </summary>
        private string IdSyncDomainNameTextBox { get { return ControlPrefix + "SyncDomainNameTextBox"; } }
        private string IdSyncRoleComboBox { get { return ControlPrefix + "SyncRoleComboBoxController"; } }
        private string IdRtClassTextBox { get { return ControlPrefix + "RtClassTextBox"; } }
        private string IdSyncSettingsButton { get { return ControlPrefix + "SyncSettingsButton"; } }
        private string IdRtClassComboBox { get { return ControlPrefix + "RtClassComboBox"; } }
        private string IdSyncDomainLabel { get { return ControlPrefix + "SyncDomainLabel"; } }
        private string IdSyncRoleLabel { get { return ControlPrefix + "SyncRoleLabel"; } }
        private string IdRtClassLabel { get { return ControlPrefix + "RtClassLabel"; } }
        private string IdSendClockAlignmentModeComboBox { get { return ControlPrefix + "SendClockAlignmentModeComboBox"; } }

        #endregion

        #region Fields

        /// <summary>
        /// Fallback for MaxDevicesCount when PnIoMaxDevices cannot be read.
        /// </summary>
        private const int m_MaxDevicesCountDefault = 128;
        /// <summary>
        /// Multiplier from an integer send clock factor to the displayed send-clock value; for
        /// example, factor 32 gives 32 * 0.03125 = 1.0. m_SendClockSetFactor is its reciprocal,
        /// since 0.03125 * 32 = 1.
        /// </summary>
        private const float m_PnTimeBase = 0.03125f;

        /// <summary>
        /// Cache for MaxDevicesCount, where 0 means not read yet.
        /// </summary>
        private int m_MaxDevicesCount;

        /// <summary>
        /// Lazily filled capability caches. Null means not read yet, and OnDialogDestroy resets all
        /// three to null.
        /// </summary>
        private List<PnIrtSupportedSyncProtocols> m_SuppSyncProtocols;
        private List<PnIoCommClass> m_SuppCommClasses;
        private List<PnIoFrameClass> m_SuppFrameClass;

        /// <summary>
        /// Powers of two by which a leading interface's send clock is divided to get the send
        /// clocks this interface may align to.
        /// </summary>
        private readonly uint[] m_AlignedScfDivisors = new [] {1u, 2u, 4u, 8u, 16u, 32u};
        /// <summary>
        /// Turns an entered send-clock value back into a factor; for example, 0.5 * 32 = 16.
        /// </summary>
        private const float m_SendClockSetFactor = 32f;
        /// <summary>
        /// Button hooked in SyncSettingsButtonCallback, kept so OnDialogDestroy can detach its
        /// Click handler and dispose it.
        /// </summary>
        private Button m_SyncSettingsButton;

        #endregion

        #region Constructors
        public PnIrtIFCentralPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors, IServiceProvider viewContext)
            : base(interfaceSubmodule, dialogId, treeAnchors, viewContext)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Display name of this interface, inserted into validation messages; it is empty when
        /// NodeNameUI cannot be read.
        /// </summary>
        private string CurrentInterfaceName
        {
            get { return ConfigObject.AttributeAccess.GetAnyAttribute<string>("NodeNameUI", new AttributeAccessCode(), string.Empty); }
        }

        // synchro
        private List<PnIrtSupportedSyncProtocols> SuppSyncProtocols
        {
            get
            {
                // Read once and reused until OnDialogDestroy clears the field.
                if (m_SuppSyncProtocols == null)
                {
                    m_SuppSyncProtocols = SdbUtility.GetSuppSyncProtocols(ConfigObject);
                }
                return m_SuppSyncProtocols;
            }
        }

        private List<PnIoCommClass> SuppCommClasses
        {
            get
            {
                if (m_SuppCommClasses == null)
                {
                    // The list is created before the attribute read, so a failed read caches an
                    // empty list and is not retried until OnDialogDestroy.
                    m_SuppCommClasses = new List<PnIoCommClass>();
                    var code = new AttributeAccessCode();
                    var val = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppCommClasses/Enumerated", code);
                    if (code.IsOkay)
                    {
                        foreach (ICompositeAttribute compAtr in val.Children)
                        {
                            // Each enumerated value is parsed case-insensitively, and a text
                            // matching no PnIoCommClass member makes Enum.Parse throw. IRTflex is
                            // dropped unless Common.Utility.IsIRTflexEnabled allows it, so a
                            // device listing RT, IRT and IRTflex yields only RT and IRT when
                            // IRTflex is off.
                            var value = (PnIoCommClass)Enum.Parse(typeof(PnIoCommClass), compAtr.Value, true);
                            if (value != PnIoCommClass.IRTflex || Common.Utility.IsIRTflexEnabled(ConfigObject))
                            {
                                m_SuppCommClasses.Add(value);
                            }
                        }
                    }
                }
                return m_SuppCommClasses;
            }
        }

        private List<PnIoFrameClass> SuppFrameClasses
        {
            get
            {
                if (m_SuppFrameClass == null)
                {
                    // Same caching and IRTflex filtering as SuppCommClasses, applied to the
                    // supported frame classes.
                    m_SuppFrameClass = new List<PnIoFrameClass>();
                    var code = new AttributeAccessCode();
                    var val = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", code);
                    if (code.IsOkay)
                    {
                        foreach (ICompositeAttribute compAtr in val.Children)
                        {
                            var value = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), compAtr.Value, true);
                            if (value != PnIoFrameClass.IRTflex || Common.Utility.IsIRTflexEnabled(ConfigObject))
                            {
                                m_SuppFrameClass.Add(value);
                            }
                        }
                    }
                }
                return m_SuppFrameClass;
            }
        }

        private bool MaxLineDepthIsEnabled
        {
            get
            {
                // Returns true as soon as one IO device of the controller uses frame class IRT, or
                // uses IRTflex with a sync role other than NotSync. With no controller, no
                // devices, or only other classes, it returns false.
                var ioController = NavigationUtilities.GetIOController(ConfigObject);
                if (ioController == null)
                {
                    return false;
                }
                var ioDevices = NavigationUtilities.GetIoDevicesOfIoController(ioController);
                if (ioDevices != null)
                {
                    foreach (IConfigObject ioDevice in ioDevices)
                    {
                        var accCode = new AttributeAccessCode();
                        // A device whose PnIoFrameClass cannot be read is treated as value 0.
                        var rtClassDevice = (PnIoFrameClass)ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", accCode, 0);
                        switch (rtClassDevice)
                        {
                            case PnIoFrameClass.IRTflex:
                                if (ioDevice.GetAdjustedSyncRole() != PnIrtSyncRole.NotSync)
                                {
                                    return true;
                                }
                                break;
                            case PnIoFrameClass.IRT:
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        private int MaxDevicesCount
        {
            get
            {
                // Zero doubles as the not-read marker, so an attribute that yields 0 is read again
                // on every access.
                if (m_MaxDevicesCount == 0)
                {
                    m_MaxDevicesCount = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDevices", new AttributeAccessCode(), m_MaxDevicesCountDefault);
                }
                return m_MaxDevicesCount;
            }
        }
        #endregion

        /// <summary>
        /// Adds the synchronization adapters once per container; the presence of the sync-domain
        /// name ID marks the set as already added. Either the RT class combo box or the read-only
        /// text box is created. The choice uses the same both-IRTflex-and-IRT test that
        /// PrepareXmlTemplate uses to keep one of the two controls, so the adapter and the template
        /// control line up.
        /// </summary>
        public void CreatePropertyAdaptersSynchronization(ConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
                throw new ArgumentNullException("propertyContainer");

            if (null == propertyContainer.Properties || !propertyContainer.Properties.Contains(IdSyncDomainNameTextBox))
            {
                PropertyAdapterBase propAdapter;
                propAdapter = CreateAdapterSyncDomainNameTextBox();
                propertyContainer.Add(propAdapter);

                propAdapter = CreateAdapterSyncSettingsButton();
                propertyContainer.Add(propAdapter);

                propAdapter = CreateAdapterSyncRoleComboBox();
                propAdapter.DescriptionProvider = SynchronizationDescriptionProvider;
                propertyContainer.Add(propAdapter);

                if (SuppCommClasses.Contains(PnIoCommClass.IRTflex) && SuppCommClasses.Contains(PnIoCommClass.IRT))
                {
                    propAdapter = CreateAdapterRtClassComboBox();
                    propertyContainer.Add(propAdapter);
                    // This runs after the adapter is added because it sets values through
                    // this[IdRtClassComboBox]. It also iterates the m_SuppCommClasses field, which
                    // the SuppCommClasses check just above has filled.
                    InitializeRtClassComboBox();
                }
                else
                {
                    propAdapter = CreateAdapterRtClassTextBox();
                    propertyContainer.Add(propAdapter);
                }

                propAdapter = CreateAdapterSyncDomainLabel();
                propertyContainer.Add(propAdapter);

                propAdapter = CreateAdapterSyncRoleLabel();
                propertyContainer.Add(propAdapter);

                propAdapter = CreateAdapterRtClassLabel();
                propertyContainer.Add(propAdapter);

                // Runs last because it may disable the labels and the combo box added above
                // through their IDs.
                InitializeSyncDomainControls();
            }
        }

        #region PropertyAdapters

        internal PropertyAdapterBase CreateAdapterSyncDomainNameTextBox()
        {
            // Getter only, so the sync domain name is shown here but not edited.
            return CreateThinPropertyAdapter(IdSyncDomainNameTextBox,
                typeof(string),
                GetHandlerSyncDomainNameTextBox);
        }

        internal PropertyAdapterBase CreateAdapterSyncSettingsButton()
        {
            // This adapter has no handlers; the button's behaviour is set up in
            // SyncSettingsButtonCallback.
            return CreateThinPropertyAdapter(IdSyncSettingsButton,
                typeof(bool));
        }

        internal PropertyAdapterBase CreateAdapterSyncRoleComboBox()
        {
            // Sync role values travel as byte casts of PnIrtSyncRole, and
            // SecondLevelValidationSyncRole checks them against the ACF sync domain.
            PropertyAdapterBase propAdapter = CreateThinPropertyAdapter(IdSyncRoleComboBox,
                typeof(byte),
                GetHandlerSyncRoleComboBox,
                SetHandlerSyncRoleComboBox,
                null,
                SecondLevelValidationSyncRole
                );
            propAdapter.DescriptionProvider = SynchronizationDescriptionProvider;
            return propAdapter;
        }

        internal PropertyAdapterBase CreateAdapterRtClassComboBox()
        {
            // Values are byte casts of PnIoFrameClass, matching the entries built by
            // InitializeRtClassComboBox.
            PropertyAdapterBase propAdapter = CreateThinPropertyAdapter(IdRtClassComboBox,
                typeof(byte),
                GetHandlerRtClassComboBox,
                SetHandlerRtClassComboBox);
            propAdapter.DescriptionProvider = SynchronizationDescriptionProvider;
            return propAdapter;
        }

        internal PropertyAdapterBase CreateAdapterRtClassTextBox()
        {
            return CreateThinPropertyAdapter(IdRtClassTextBox,
                typeof(string),
                GetHandlerRtClassTextBox);
        }

        internal PropertyAdapterBase CreateAdapterSyncDomainLabel()
        {
            // Label adapters carry no handlers; they exist so InitializeSyncDomainControls can
            // enable or disable the labels by ID.
            return CreateThinPropertyAdapter(IdSyncDomainLabel,
                typeof(string));
        }

        internal PropertyAdapterBase CreateAdapterSyncRoleLabel()
        {
            return CreateThinPropertyAdapter(IdSyncRoleLabel,
                typeof(string));
        }

        internal PropertyAdapterBase CreateAdapterRtClassLabel()
        {
            return CreateThinPropertyAdapter(IdRtClassLabel,
                typeof(string));
        }

        #endregion

        #region PropertyHandler

        public void SyncSettingsButtonCallback(Control control)
        {
            // A non-Button control is ignored. When there is no sync domain, or the command
            // processor reports a running command, the button is disabled and no Click handler is
            // attached. Otherwise clicking leads to OnSyncSettingsButtonPressed, which calls
            // GotoPage.
            if (control == null)
            {
                return;
            }
            var commandProcessor = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
            // A loaded object that is not an ICommandProcessor leaves cpSvc null, and then only
            // the sync-domain check decides.
            var cpSvc = commandProcessor as ICommandProcessor;
            // disable button if there is no sync domain or a command is being executed
            if (SyncDomain == null || (cpSvc != null && cpSvc.IsCommandBeingExecuted))
            {
                if (this[IdSyncSettingsButton] != null)
                {
                    this[IdSyncSettingsButton].Enable = false;
                }
                return;
            }

            m_SyncSettingsButton = control as Button;
            if (m_SyncSettingsButton != null)
            {
                m_SyncSettingsButton.Click += OnSyncSettingsButtonPressed;
            }
        }

        #endregion

        #region XML manipulation

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // Only the realtime-settings anchor is handled here, and it returns the trimmed header
            // node. For any other anchor xmlNode stays null and the base implementation answers.
            XmlNode xmlNode = null;

            // handling the insertion of the "RealtimeSettings" section
            if (anchorId == m_TreeNodeIdRealtimeSettings)
            {
                xmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID='sec_RealtimeSettingsHeader']");
                xmlNode.Attributes["text"].Value = PNFunctions.Heading_RealtimeSettings;

                // Nodes to drop are collected first and removed after the loop, because ChildNodes
                // is a live list and removing from it while enumerating would disturb the
                // iteration.
                var childrenToRemove = new List<XmlNode>();
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    XmlAttribute nodeIDAttribute = childNode.Attributes["nodeID"];
                    if (nodeIDAttribute == null)
                    {
                        // Child nodes without a nodeID attribute are left untouched.
                        continue;
                    }
                    switch (nodeIDAttribute.Value)
                    {
                        case m_SectionIdSynchronization:
                            SetSynchronizationSection(childrenToRemove, childNode);
                            break;
                        case m_SectionIdRealtimeOptions:
                            // The plain realtime-options section is always removed; the IRT
                            // variant below is kept and retitled in its place.
                            childrenToRemove.Add(childNode);
                            break;
                        case m_SectionIdRealtimeOptionsIrt:
                            childNode.Attributes["text"].Value = PNFunctions.Heading_RealtimeOptions;
                            break;
                        case m_SectionIdMediaRedundancy:
                            RemoveMediaRedundancyIfNotSupported(childrenToRemove, childNode);
                            break;
                    }
                }

                foreach (XmlNode childNode in childrenToRemove)
                {
                    xmlNode.RemoveChild(childNode);
                }
            }

            return xmlNode != null ? new RequestedNodeInfo(xmlNode) : base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        #endregion

        #region Create Property Adapters

        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // Base adapters come first, and synchronization adapters are added only for the
            // synchronization page. A container that is not a ConfigPropertyContainer becomes null
            // in the cast, and CreatePropertyAdaptersSynchronization then throws
            // ArgumentNullException.
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (pageId == m_SectionIdSynchronization)
            {
                CreatePropertyAdaptersSynchronization(propertyContainer as ConfigPropertyContainer);
            }
        }
        #endregion

        private void CreateSendClockAlignmentModeComboBoxPropertyAdapter(ConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
                throw new ArgumentNullException("propertyContainer");

            // Adds the alignment combo box once per container and registers it for attribute
            // changes of PnIrtSendClockSynchronizationMode. It then fills the box's choices and
            // sets its enable state.
            var pCont = (IPropertyContainer)propertyContainer;
            if (null == pCont.Properties || !pCont.Properties.Contains(IdSendClockAlignmentModeComboBox))
            {
                var propAdapter = CreateSendClockAlignmentModePropertyAdapter();
                propertyContainer.AddPropertyAdapter(propAdapter.PropertyName, propAdapter);
                RegisterForAttributeChange("PnIrtSendClockSynchronizationMode", propAdapter);
                InitializeSendClockAlignmentModeComboBox();
            }
        }

        private void InitializeSendClockAlignmentModeComboBox()
        {
            // Returns quietly if the adapter was not created. Choices are set before the enable
            // state and the refresh, so the refresh shows the new list.
            if (this[IdSendClockAlignmentModeComboBox] == null)
            {
                return;
            }

            this[IdSendClockAlignmentModeComboBox].NamedValues = GetNamedValuesForSendClockAlignment();
            SetSendClockAlignmentModeComboBoxEnabled();
            this[IdSendClockAlignmentModeComboBox].Refresh(PropertyChangedReason.External, true);
        }

        private List<NamedValue> GetNamedValuesForSendClockAlignment()
        {
            // Walks every element linked under the parent of this interface and adds those that
            // are PN interface submodules supporting PnIoSuppSCF3. Each entry's value is a
            // position number, which is what PnIrtSendClockSynchronizationMode stores.
            var namedValues = new List<NamedValue>();
            var allInterfaces = ConfigObject.CoreObject.GetParent().GetLinkedObjects(HWObjectData.Elements);
            if (allInterfaces != null)
            {
                foreach (object obj in allInterfaces)
                {
                    var electedCoreObjects = ((ICoreObject)obj).GetConfigObject();
                    if (electedCoreObjects.IsPnInterfaceSubmodule())
                    {
                        InitializeNamedValues(electedCoreObjects, namedValues);
                    }
                }

                // to ensure the local interface is always listed at first position
                if (namedValues.Count != 0)
                {
                    // InitializeNamedValues inserts the local interface at index 0, so the first
                    // entry is held in place and only the rest are sorted by position number. For
                    // example, local 3 with siblings 5 and 2 gives [3, 5, 2], which becomes [3, 2,
                    // 5].
                    namedValues = namedValues.Take(1).Concat(namedValues.Skip(1).OrderBy(nv => nv.Value)).ToList();
                }
            }

            return namedValues;
        }

        private void InitializeNamedValues(IConfigObject interfaceSubmodule, List<NamedValue> namedValues)
        {
            // Interfaces whose PnIoSuppSCF3 is false or unreadable add nothing. The one whose
            // position number equals this ConfigObject's PositionNumber gets the local send-clock
            // text and goes to the front. The others get a text built from their NodeNameUI
            // through GetNodeNumber and are appended.
            var accCode = new AttributeAccessCode();
            bool supportsAcfRole = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoSuppSCF3", accCode, false);

            if (accCode.IsOkay
                && supportsAcfRole)
            {
                int positionNumber = interfaceSubmodule.GetPositionNumber();

                if (positionNumber == ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0))
                {
                    var localDescription = new MultiLanguageString("Heading_LocalSendClock", typeof(PNFunctions));
                    namedValues.Insert(0, new NamedValue(new MultiLanguageString(localDescription.ToString()), positionNumber));
                }
                else
                {
                    var nodeDescription = new MultiLanguageString("Heading_IoCommunicationSendClockOfPNInterfaceX", typeof(PNFunctions), GetNodeNumber(interfaceSubmodule));
                    namedValues.Add(new NamedValue(new MultiLanguageString(nodeDescription.ToString()), positionNumber));
                }
            }
        }

        private string GetNodeNumber(IConfigBase pnInterface)
        {
            // Drops the first character of NodeNameUI, so "X2" gives "2". Names of length 0 or 1
            // are returned as they are.
            var nodeNameUi = pnInterface.AttributeAccess.GetAnyAttribute<string>("NodeNameUI", new AttributeAccessCode(), string.Empty);
            return nodeNameUi.Length <= 1 ? nodeNameUi : nodeNameUi.Substring(1);
        }

        public override void CreatePropertyAdaptersIoCommunication(IConfigPropertyContainer propertyContainer)
        {
            // The alignment combo box is added only when IsIrtSendClockAlignmentSupported holds,
            // and only after the base IO-communication adapters.
            base.CreatePropertyAdaptersIoCommunication(propertyContainer);

            if (IsIrtSendClockAlignmentSupported())
            {
                CreateSendClockAlignmentModeComboBoxPropertyAdapter(propertyContainer as ConfigPropertyContainer);
            }
        }

        internal PropertyAdapterBase CreateSendClockAlignmentModePropertyAdapter()
        {
            // Values are the int position numbers listed by GetNamedValuesForSendClockAlignment.
            // The second-level validator is set after creation through a cast, so the created
            // adapter must be a ThinPropertyAdapter or the cast throws.
            PropertyAdapterBase propAdapter = CreateThinPropertyAdapter(IdSendClockAlignmentModeComboBox,
                typeof(int),
                GetHandlerSendClockAlignmentModeComboBox,
                SetHandlerSendClockAlignmentModeComboBox);

            ((ThinPropertyAdapter)propAdapter).PropertyValidationValidateValue = SendClockAlignmentModeComboBoxSecondLevelValidation;

            return propAdapter;
        }

        private ICoreObject GetLeadingInterfaceOfSendClock()
        {
            // PnIrtSendClockSynchronizationMode holds the position number of the interface whose
            // send clock leads. When it is unset it defaults to the local position, which means
            // this interface leads itself. For example, local 1 with stored 2 returns the sibling
            // at position 2 under the same parent.
            var localPositionNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            var leadingPositionNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", new AttributeAccessCode(), localPositionNumber);

            return localPositionNumber == leadingPositionNumber ? ConfigObject.CoreObject : ConfigObject.CoreObject.GetParent().GetElementByPositionNumber(leadingPositionNumber);
        }

        protected override void InitializeSendClockComboBox()
        {
            // With a local lead, the base list is used and revalidated. With a foreign lead, the
            // choices are the leading clock divided by 1, 2, 4, 8, 16 or 32, kept only if they
            // also appear among this interface's SupportedSendClockFactors. For example, leading
            // factor 32 gives 1.0, 0.5, 0.25, 0.125, 0.0625 and 0.03125; with supported factors 8,
            // 16, 32 and 64 (0.25, 0.5, 1.0, 2.0), the list keeps 0.25, 0.5 and 1.0.
            var selectedInterface = GetLeadingInterfaceOfSendClock();

            if (selectedInterface == ConfigObject.CoreObject)
            {
                base.InitializeSendClockComboBox();
                base[IdSendClockComboBox].ReValidate();
                return;
            }

            if (this[IdSendClockComboBox] != null)
            {
                // An unreadable leading factor reads as 0. That makes every candidate 0, so
                // nothing matches unless a supported factor is 0 too.
                var leadingScf = selectedInterface.GetConfigObject().AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 0);
                var namedValues = new List<NamedValue>();

                IEnumerable<float> possibleSendClocks = GetPossibleSendClocksToAlignedPnInt(leadingScf);
                IEnumerable<float> supportedSendClocks = from scf in SupportedSendClockFactors
                                                         select Convert.ToSingle(scf, CultureInfo.InvariantCulture) * m_PnTimeBase;
                // Both sides are integers times 0.03125 divided by powers of two, so equal clocks
                // come out as identical floats and Intersect's exact equality matches them.
                foreach (float alignedSendClock in possibleSendClocks.Intersect(supportedSendClocks))
                {
                    string formattedText = AttributeUtilities.GetUpdateTimeFormatted(alignedSendClock);
                    namedValues.Add(new NamedValue(formattedText, formattedText));
                }

                base[IdSendClockComboBox].NamedValues = namedValues.OrderBy(p => p.Value).ToList();
                RefreshControl(IdSendClockComboBox);
            }
        }

        protected override bool SecondLevelValidationSendClockComboBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The extra checks run only for a non-empty value that has an errorInfo to report
            // into; otherwise the value passes. Base validation runs first and its failure wins.
            // The entered clock is turned back into a factor, for example "0.5" * 32 = 16, and
            // checked by SendClockAlignmentChecker.
            if (!string.IsNullOrEmpty((inputValue != null) ? inputValue.ToString() : null) && errorInfo != null)
            {
                if (!base.SecondLevelValidationSendClockComboBox(inputValue, typeContext, cultureInfo, errorInfo))
                {
                    return false;
                }

                ISendClockAlignmentPeriphery localSyncAlignmentStrategy = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(ConfigObject);
                // Without an alignment periphery strategy for this interface, only the base
                // validation applies.
                if (localSyncAlignmentStrategy == null)
                {
                    return true;
                }

                var selectedSendClock = Convert.ToInt64(Convert.ToSingle(inputValue, CultureInfo.InvariantCulture) * m_SendClockSetFactor);
                var sendClockAlignmentChecker = new SendClockAlignmentChecker(localSyncAlignmentStrategy);

                var pnModuleName = ConfigObject.GetParent().GetName();

                bool isSendClockAlignedSupported = sendClockAlignmentChecker.SecondLevelValidationAlignedSendClockIsValid(selectedSendClock);

                if (!isSendClockAlignedSupported)
                {
                    LogValidationError(errorInfo, PNFunctions.Msg_ControllerErrorAlignedSendClockNotValid, CurrentInterfaceName);
                    return false;
                }
                // A chain-coupling problem writes an error into errorInfo but still returns true,
                // so the value passes validation with the error recorded.
                bool chainCouplingConfigured = sendClockAlignmentChecker.CheckChainCouplingConfiguration();
                if (!chainCouplingConfigured)
                {
                    LogValidationError(errorInfo, PNFunctions.Msg_ControllerErrorChainCoupling, CurrentInterfaceName, pnModuleName);
                    return true;
                }
            }

            return true;
        }

        protected override IDictionary<string, object> GetClientCallbacks()
        {
            var dictionary = base.GetClientCallbacks();
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, object>();
            }

            // Dictionary.Add throws if the base already returned the SyncSettingsButtonTargetId
            // key, so the base must not use that key.
            dictionary.Add("SyncSettingsButtonTargetId", (object)this);
            return dictionary;
        }


        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            // Each subscription made here is undone in OnDialogDestroy with the same handler
            // method. A missing controller or config object skips that subscription.
            if (IOController != null)
            {
                IOController.Events.RegisterAttributeChanged("PnIrtSyncRole", OnPnIrtSyncRoleChanged);
            }

            if (ConfigObject != null)
            {
                ConfigObject.Events.RegisterAttributeChanged("PnPdevParametrizationDecentral", OnPnPdevParametrizationDecentralChanged);
            }
        }

        private void OnPnPdevParametrizationDecentralChanged(object sender, ConfigObjectEventArgs e)
        {
            // Changing the decentral PDEV parametrization can force the alignment box off (see
            // SetSendClockAlignmentModeComboBoxEnabled), so its state is recomputed and refreshed.
            if(IsIrtSendClockAlignmentSupported())
            { 
                SetSendClockAlignmentModeComboBoxEnabled();
                RefreshControl(IdSendClockAlignmentModeComboBox);
            }
        }
        protected override void OnDialogDestroy()
        {
            // Unsubscribes both handlers, detaches and disposes the sync-settings button, and
            // clears the capability caches, all before the base tears down.
            if (IOController != null)
            {
                IOController.Events.UnregisterAttributeChanged("PnIrtSyncRole", OnPnIrtSyncRoleChanged);
            }

            if (ConfigObject != null)
            {
                ConfigObject.Events.UnregisterAttributeChanged("PnPdevParametrizationDecentral", OnPnPdevParametrizationDecentralChanged);
            }

            if (m_SyncSettingsButton != null)
            {
                m_SyncSettingsButton.Click -= OnSyncSettingsButtonPressed;
                m_SyncSettingsButton.Dispose();
                m_SyncSettingsButton = null;
            }

            // The cached capability lists are cleared so that a reopened dialog reads them again.
            m_SuppFrameClass = null;
            m_SuppCommClasses = null;
            m_SuppSyncProtocols = null;

            base.OnDialogDestroy();
        }

        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // Keeps exactly one RT-class control in the synchronization section: the combo box
            // when both IRTflex and IRT communication classes are supported, and the text box
            // otherwise. This test must match the one in CreatePropertyAdaptersSynchronization so
            // the remaining control has an adapter.
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }

            base.PrepareXmlTemplate(targetNode);

            XmlNode syncNode = targetNode.SelectSingleNode("//Page/Section[@name='sec_Synchronization']");
            if (syncNode != null)
            {
                if (SuppCommClasses.Contains(PnIoCommClass.IRTflex) && SuppCommClasses.Contains(PnIoCommClass.IRT))
                {
                    XmlNode commControlNode = GetXmlControlNode(syncNode, IdRtClassTextBox);
                    commControlNode.ParentNode.RemoveChild(commControlNode);
                }
                else
                {
                    XmlNode rtControlNode = GetXmlControlNode(syncNode, IdRtClassComboBox);
                    rtControlNode.ParentNode.RemoveChild(rtControlNode);
                }
            }
        }

        protected override void ExecuteCytatoAndSlcSequence(bool force, CytatoAndSlcCauser causer)
        {
            base.ExecuteCytatoAndSlcSequence(force, causer);
        }

        private void OnPnIrtSyncRoleChanged(object sender, ConfigObjectEventArgs e)
        {
            // Any change of the controller's PnIrtSyncRole recomputes the alignment box state. For
            // changes flagged CreatedDuringUndo, it repeats the follow-up steps that
            // SetHandlerSyncRoleComboBox performs after a user edit: the Cytato/SLC sequence, the
            // sync role refresh, and the send-clock list and enable state.
            if (IsIrtSendClockAlignmentSupported())
            {
                SetSendClockAlignmentModeComboBoxEnabled();
                RefreshControl(IdSendClockAlignmentModeComboBox);
            }

            if (e.CreatedDuringUndo)
            {
                ExecuteCytatoAndSlcSequence(true, CytatoAndSlcCauser.None);
                RefreshControl(IdSyncRoleComboBox);
                if (this[IdSendClockComboBox] != null)
                {
                    InitializeSendClockComboBox();

                    // the ACFState was already updated, so we need to recompute the required value for the "sync" condition
                    if (AcfSyncDomain != null)
                    {
                        // The send-clock box stays editable only when the stored role equals
                        // Master, or when SomeParticipantsSynchronized is false.
                        bool masterOrSecondaryMaster = IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", new AttributeAccessCode(), (byte)PnIrtSyncRole.NotSync) == (int)PnIrtSyncRole.Master;
                        this[IdSendClockComboBox].Enable = masterOrSecondaryMaster || (!SomeParticipantsSynchronized);
                    }
                }
            }
        }

        private void SetSendClockAlignmentModeComboBoxEnabled()
        {
            // The rules apply in order. With no box or no controller, nothing changes. Decentral
            // PDEV parametrization forces the box off. Inside an ACF sync domain it is on only for
            // a Master role or when no participant is synchronized. Without such a domain it is
            // on.
            if (this[IdSendClockAlignmentModeComboBox] == null || IOController == null)
            {
                return;
            }
            if(ConfigObject.IsDecentralPDEV())
            {
                this[IdSendClockAlignmentModeComboBox].Enable = false;
                return;
            }

            var masterOrSecondaryMaster = IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", new AttributeAccessCode(), (byte)PnIrtSyncRole.NotSync) == (int)PnIrtSyncRole.Master;

            if (AcfSyncDomain != null)
            {
                this[IdSendClockAlignmentModeComboBox].Enable = masterOrSecondaryMaster || !SomeParticipantsSynchronized;
            }
            else
            {
                this[IdSendClockAlignmentModeComboBox].Enable = true;
            }
        }

        private IEnumerable<float> GetPossibleSendClocksToAlignedPnInt(float leadingSendClockFactor)
        {
            // For example, leading factor 64 gives 64 * 0.03125 = 2.0, then 2.0, 1.0, 0.5, 0.25,
            // 0.125 and 0.0625. The query is deferred and is evaluated when enumerated.
            return from divisor in m_AlignedScfDivisors
                   select leadingSendClockFactor * m_PnTimeBase / divisor;
        }

        private void LogValidationError(IErrorInfo errorInfo, string errorMessageId, params string[] @params)
        {
            // The message resource serves as the composite format string, with @params filling its
            // placeholders. Each call overwrites ErrorDescription, so when several checks fail
            // only the last message remains.
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }
            errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, errorMessageId, @params);
            errorInfo.ErrorState = ErrorState.Error;
        }

        private bool SendClockAlignmentModeComboBoxSecondLevelValidation(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Input that is not an integer position number fails validation.
            string intPortSendClockAlignmentModeString = (inputValue != null ? inputValue.ToString() : null) ?? string.Empty;

            if (!Int32.TryParse(intPortSendClockAlignmentModeString, out int intPortSendClockAlignmentModePositionNumber))
            {
                return false;
            }

            // The value passes unchecked when the stored lead is this interface, when either
            // interface has no alignment periphery strategy, or when the chosen sibling has no
            // config object. Past those exits, the checks report into errorInfo, but every
            // remaining path returns true, so a flagged choice is still accepted.
            ICoreObject selectedPnInterfaceSubmodule = GetLeadingInterfaceOfSendClock();

            if (ConfigObject.CoreObject == selectedPnInterfaceSubmodule)
            {
                return true;
            }

            ISendClockAlignmentPeriphery localSyncAlignmentStrategy = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(ConfigObject);
            if (localSyncAlignmentStrategy == null)
            {
                return true;
            }

            IConfigObject leadingPnInterfaceSubmodule = ConfigObject.CoreObject.GetParent().GetElementByPositionNumber(intPortSendClockAlignmentModePositionNumber).GetConfigObject();
            if (leadingPnInterfaceSubmodule == null)
            {
                return true;
            }

            ISendClockAlignmentPeriphery leadingInterfaceAlignmentStrategy = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(leadingPnInterfaceSubmodule);
            if (leadingInterfaceAlignmentStrategy == null)
            {
                return true;
            }

            // Aligning to another interface is reported as invalid unless the controller's
            // adjusted sync role is Master.
            if (!PnAttributeUtility.GetAdjustedSyncRole(ConfigObject.GetIOController()).Is(PnIrtSyncRole.Master))
            {
                LogValidationError(errorInfo, PNFunctions.Msg_ValidationErrorAlignmentOfSendClockNotValid);
            }

            SendClockAlignmentChecker sendClockAlignmentChecker = new SendClockAlignmentChecker(localSyncAlignmentStrategy);
            if (!sendClockAlignmentChecker.CheckLeadingPeripherySynchronizationMode(leadingInterfaceAlignmentStrategy))
            {
                LogValidationError(errorInfo, PNFunctions.Msg_ValidationErrorAlignmentOfSendClockNotValid);
            }
            // The direct circular-configuration check comes first; the search for circled
            // peripheries runs only when no direct circle was found.
            if (!sendClockAlignmentChecker.CheckCircularConfiguration(leadingInterfaceAlignmentStrategy))
            {
                LogValidationError(errorInfo, PNFunctions.Msg_ControllerErrorCircularAlignmentNotValid, CurrentInterfaceName);
            }
            else if (sendClockAlignmentChecker.AreCircledPeripheriesFoundInConfiguration())
            {
                LogValidationError(errorInfo, PNFunctions.Msg_ControllerErrorCircularSynchronizationNotValid, CurrentInterfaceName);
            }

            return true;
        }

        private void SetHandlerSendClockAlignmentModeComboBox(PropertyAdapterBase adapter, object propertyValue)
        {
            // Only int values are handled, and anything else is ignored. The position number is
            // stored first, so GetLeadingInterfaceOfSendClock then returns the new lead. With a
            // foreign lead whose factor this interface supports, the send-clock box takes that
            // clock (factor 64 gives 2.0) before the list is rebuilt for the new lead.
            if (propertyValue is int)
            {
                var sendClockAlignmentPositionNumber = (int)propertyValue;
                ConfigObject.AttributeAccess.SetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", sendClockAlignmentPositionNumber);
                var leadingInterfaceOfSendClock = GetLeadingInterfaceOfSendClock();

                LogTelemetryForSendClockAlignment(sendClockAlignmentPositionNumber, leadingInterfaceOfSendClock);

                if (leadingInterfaceOfSendClock != ConfigObject.CoreObject)
                {
                    // An unreadable leading factor becomes 0 before the supported-factor check.
                    var leadingScf = (int)leadingInterfaceOfSendClock.GetConfigObject().AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 0);
                    if (SupportedSendClockFactors.Contains((long)leadingScf))
                    {
                        this[IdSendClockComboBox].PropertyValue = leadingScf * m_PnTimeBase;

                        RefreshControl(IdSendClockComboBox);
                    }
                }

                InitializeSendClockComboBox();
            }
        }

        private void LogTelemetryForSendClockAlignment(int positionNumberNewValue, ICoreObject selectedInterface)
        {
            // Compares the new position number with this interface's own position to choose the
            // local text or the foreign-interface text. It then sends the model data, the object
            // Id and that text to the SendClockAlignmentEventSource logger.
            var configObject = ConfigObject;
            var oldValue = configObject.GetPositionNumber();
            string modelName, modelVer, modelType;
            SendClockAlignmentEventSource.Logger.GetDeviceLoggingData(configObject.CoreObject, out modelName, out modelVer, out modelType);

            MultiLanguageString nodeDescription;
            if (positionNumberNewValue == oldValue)
            {
                nodeDescription = new MultiLanguageString("Heading_LocalSendClock", typeof(PNFunctions));
            }
            else
            {
                var pnSubmoduleName = GetNodeNumber(selectedInterface.GetConfigObject());
                nodeDescription = new MultiLanguageString("Heading_IoCommunicationSendClockOfPNInterfaceX", typeof(PNFunctions), pnSubmoduleName);
            }

            SendClockAlignmentEventSource.Logger.SendClockAlignmentChanged(modelName, modelVer, modelType, configObject.CoreObject.Id.ToString(), nodeDescription.ToString());
        }

        private object GetHandlerSendClockAlignmentModeComboBox(PropertyAdapterBase adapter)
        {
            // Each read rebuilds the send-clock list, so the list follows the current lead. The
            // returned position number defaults to the local one when the attribute is unset.
            InitializeSendClockComboBox();
            var localPositionNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            return ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", new AttributeAccessCode(), localPositionNumber);
        }

        private object GetHandlerSyncDomainNameTextBox(PropertyAdapterBase info)
        {
            // Shows an empty name when the interface belongs to no sync domain.
            if (SyncDomain != null)
                return SyncDomain.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
            else
                return string.Empty;
        }

        private bool SecondLevelValidationSyncRole(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Fails when there is no ACF sync domain or no IO controller; otherwise
            // SecondLevelValidationForSyncRole decides and writes into errorInfo.
            bool retVal = false;
            if (AcfSyncDomain != null)
            {
                IConfigBase ioController = ConfigObject.GetIOController();
                if (ioController == null)
                {
                    return retVal;
                }
                var secondLevelValidation = new SecondLevelValidationForSyncRole(AcfSyncDomain);
                retVal = secondLevelValidation.SecondLevelValidationSyncRole(errorInfo, ioController);
            }

            return retVal;
        }

        private object GetHandlerSyncRoleComboBox(PropertyAdapterBase info)
        {
            // Besides returning the value, each read updates the send-clock box. It is disabled
            // without a controller, and within an ACF sync domain it is enabled only for a Master
            // role or when no participant is synchronized. The returned value is the controller's
            // adjusted sync role as a byte, or NotSync without a controller.
            if (IOController == null && this[IdSendClockComboBox] != null)
            {
                this[IdSendClockComboBox].Enable = false;
            }
            else if (this[IdSendClockComboBox] != null && AcfSyncDomain != null)
            {
                bool masterOrSecondaryMaster = IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", new AttributeAccessCode(), (byte)PnIrtSyncRole.NotSync) == (int)PnIrtSyncRole.Master;
                this[IdSendClockComboBox].Enable = masterOrSecondaryMaster || (!SomeParticipantsSynchronized);
            }

            byte syncRole = (byte)PnIrtSyncRole.NotSync;
            if (IOController != null)
            {
                syncRole = (byte)IOController.GetAdjustedSyncRole();
            }

            return syncRole;
        }

        private void SetHandlerSyncRoleComboBox(PropertyAdapterBase info, object value)
        {
            // Master and MasterRedundancy go through AcfSyncDomain.AssignAsSyncMaster rather than
            // a direct attribute write. Every other role is written to the controller's
            // PnIrtSyncRole, and a synchronized role also copies the domain's send clock through
            // SetSendClockFactorOfSlave.
            var syncRole = (PnIrtSyncRole)Convert.ToByte(value);

            if (syncRole == PnIrtSyncRole.Master || syncRole == PnIrtSyncRole.MasterRedundancy)
            {
                AcfSyncDomain.AssignAsSyncMaster(ConfigObject, PnInterfaceType.Central);
            }
            else
            {
                IOController.AttributeAccess.SetAnyAttribute<byte>("PnIrtSyncRole", Convert.ToByte(value));
                if (syncRole != PnIrtSyncRole.NotSync)
                {
                    SetSendClockFactorOfSlave();
                }
            }

            // Runs after the role is stored, so the sequence sees the new role. The send-clock
            // list and its enable state are recomputed afterwards.
            ExecuteCytatoAndSlcSequence(true, CytatoAndSlcCauser.None);

            if (this[IdSendClockComboBox] != null)
            {
                InitializeSendClockComboBox();

                // the ACFState was already updated, so we need to recompute the required value for the "sync" condition
                if (AcfSyncDomain != null)
                {
                    bool masterOrSecondaryMaster = IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", new AttributeAccessCode(), (byte)PnIrtSyncRole.NotSync) == (int)PnIrtSyncRole.Master;
                    this[IdSendClockComboBox].Enable = masterOrSecondaryMaster || (!SomeParticipantsSynchronized);
                }
            }

            // The RT class combo box exists only when both IRT classes are supported (see
            // PrepareXmlTemplate), and it is usable only with a synchronized role.
            if (SuppCommClasses.Contains(PnIoCommClass.IRTflex) && SuppCommClasses.Contains(PnIoCommClass.IRT))
            {
                if (syncRole == PnIrtSyncRole.NotSync)
                {
                    this[IdRtClassComboBox].Enable = false;
                }
                else
                {
                    this[IdRtClassComboBox].Enable = true;
                }
            }
            RefreshControl(IdSyncRoleComboBox);
        }

        private object GetHandlerRtClassComboBox(PropertyAdapterBase info)
        {
            // Returns PnIoSuppCommClasses read as an int and cut to a byte, or 0 without a
            // controller. Each read also rebuilds the sync role choices.
            byte commClass = 0;
            if (IOController != null)
            {
                var code = new AttributeAccessCode();
                commClass = (byte)ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoSuppCommClasses", code, 0);
            }

            InitializeSyncRoleComboBox();
            return commClass;
        }

        private void SetHandlerRtClassComboBox(PropertyAdapterBase info, object value)
        {
            // Stores the chosen class on this interface, then walks the controller's IO devices.
            // Each synchronized device whose PnIoFrameClass differs is switched to the chosen
            // class, but only if the config object of its DeviceItemData.Parent link lists that
            // class in Xdd:PnIoSuppFrameClass/Enumerated. Devices that are not synchronized, or
            // that lack support, keep their class. The Cytato/SLC sequence runs even without a
            // controller.
            var selectedRtClass = (PnIoFrameClass)Convert.ToInt16(value);
            if (IOController != null)
            {
                ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIoSuppCommClasses", Convert.ToUInt32(selectedRtClass));

                var allSubnets = NavigationUtilities.GetIoDevicesOfIoController(IOController.CoreObject);
                if (allSubnets != null)
                {
                    foreach (ICoreObject iODevice in allSubnets)
                    {
                        if (iODevice.GetAdjustedSyncRole() != PnIrtSyncRole.NotSync)
                        {
                            var ioDeviceFrameClassObj = (object)AttributeUtilities.GetAttribute(iODevice, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                            // A missing frame class reads as 0.
                            var ioDeviceFrameClass = (int)(ioDeviceFrameClassObj == null ? 0 : Convert.ToInt64(ioDeviceFrameClassObj));

                            if (ioDeviceFrameClass != (int)selectedRtClass)
                            {
                                var device = ConfigObject.HwcnBasicsFacade.GetConfigObject(iODevice.GetLinkedObject((Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Parent)));
                                if (device != null)
                                {
                                    var code = new AttributeAccessCode();
                                    var supportedClasses = device.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", code);
                                    if (code.IsOkay && IsSelectedFrameClassSupported(supportedClasses, selectedRtClass))
                                    {
                                        SetIoDeviceFrameClassToSelected(selectedRtClass, iODevice);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ExecuteCytatoAndSlcSequence(true, CytatoAndSlcCauser.None);
        }

        private void SetIoDeviceFrameClassToSelected(PnIoFrameClass selectedRtClass, ICoreObject ioDeviceCore)
        {
            ConfigObject.HwcnBasicsFacade.GetConfigObject(ioDeviceCore).AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", (long)selectedRtClass);
        }

        private bool IsSelectedFrameClassSupported(ICompositeAttribute frameClasses, PnIoFrameClass selectedRtClass)
        {
            // Parses each listed value case-insensitively and returns true on the first match; an
            // empty list gives false.
            foreach (ICompositeAttribute item in frameClasses.Children)
            {
                if ((PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), item.Value, true) == selectedRtClass)
                {
                    return true;
                }
            }

            return false;
        }

        // IO controller RTClass
        private object GetHandlerRtClassTextBox(PropertyAdapterBase info)
        {
            // Builds a comma-separated list of the supported RT classes and names IRT only once,
            // even when both IRT and IRTflex frame classes are present. For example, RT, IRT and
            // IRTflex give the RT and IRT headings joined by a comma. The trailing comma is cut
            // off.
            string value = string.Empty;

            if (SuppSyncProtocols.Contains(PnIrtSupportedSyncProtocols.IRT))
            {
                string valuesString = string.Empty;
                bool irtAdded = false;
                foreach (PnIoFrameClass commClass in SuppFrameClasses)
                {
                    switch (commClass)
                    {
                        case PnIoFrameClass.RT:
                            valuesString += Common.Utility.GetResourceString("Heading_Rt") + ",";
                            break;
                        case PnIoFrameClass.IRT:
                        case PnIoFrameClass.IRTflex:
                            if (!irtAdded)
                            {
                                valuesString += Common.Utility.GetResourceString("Heading_Irt") + ",";
                                irtAdded = true;
                            }
                            break;
                    }
                }
                if (valuesString.Length != 0)
                {
                    value = valuesString.Substring(0, valuesString.Length - 1);
                }
            }

            // Reading the text box also rebuilds the sync role combo box as a side effect.
            InitializeSyncRoleComboBox();

            if (value.Length == 0)
            {
                // Without IRT sync protocol support, or with no matching class, the RT heading
                // alone is returned.
                value = Common.Utility.GetResourceString("Heading_Rt"); // RT support is mandatory.
            }
            return value;
        }

        // IO controller RTClass
        private void InitializeRtClassComboBox()
        {
            // Adds one entry per supported IRT or IRTflex communication class. Each entry is
            // labelled with the RT heading plus the class heading and valued with the byte of the
            // frame class that has the same name; RT alone gets no entry. The loop reads the
            // m_SuppCommClasses field, so SuppCommClasses must have been read first, and
            // IOController must be non-null for the enable step.
            var namedValues = new List<NamedValue>();

            if (SuppSyncProtocols.Contains(PnIrtSupportedSyncProtocols.IRT))
            {
                string commTypeString = Common.Utility.GetResourceString("Heading_Rt");
                string commClassString = "";
                foreach (PnIoCommClass commClass in m_SuppCommClasses)
                {
                    // Enum.Parse maps the comm class to the frame class with the same name, so a
                    // comm class without a matching frame class name throws.
                    PnIoFrameClass frameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), commClass.ToString(), true);
                    switch (commClass)
                    {
                        case PnIoCommClass.IRTflex:
                            commClassString = Common.Utility.GetResourceString("Heading_IrtFlex");
                            namedValues.Add(new NamedValue(commTypeString + ", " + commClassString, (byte)frameClass));

                            break;
                        case PnIoCommClass.IRT:
                            commClassString = Common.Utility.GetResourceString("Heading_IrtTop");
                            namedValues.Add(new NamedValue(commTypeString + ", " + commClassString, (byte)frameClass));
                            break;
                    }
                }
            }

            this[IdRtClassComboBox].NamedValues = namedValues;
            this[IdRtClassComboBox].Refresh(PropertyChangedReason.External, true);

            if (IOController.GetAdjustedSyncRole() == PnIrtSyncRole.NotSync)
            {
                this[IdRtClassComboBox].Enable = false;
            }
            else
            {
                this[IdRtClassComboBox].Enable = true;
            }

        }

        private void InitializeSyncRoleComboBox()
        {
            // Offers the roles listed in Xdd:PnIrtSyncRoleSupp/Enumerated when IRT sync is
            // supported, and otherwise only NotSync. Master and MasterRedundancy share the master
            // text.
            var namedValues = new List<NamedValue>();
            var notSynced = new MultiLanguageString("Heading_NotSynchronized", typeof(PNFunctions));


            if (SuppSyncProtocols.Contains(PnIrtSupportedSyncProtocols.IRT))
            {
                var accCode = new AttributeAccessCode();
                var sRoles = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSyncRoleSupp/Enumerated", accCode);
                if (accCode.IsOkay)
                {
                    var master = new MultiLanguageString("Heading_SyncMaster", typeof(PNFunctions));
                    var slave = new MultiLanguageString("Heading_SyncSlave", typeof(PNFunctions));
                    var secondaryMaster = new MultiLanguageString("Heading_SecondarySyncMaster", typeof(PNFunctions));

                    foreach (ICompositeAttribute item in sRoles.Children)
                    {
                        var value = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), item.Value, true);
                        switch (value)
                        {
                            case PnIrtSyncRole.NotSync:
                                namedValues.Add(new NamedValue(notSynced, Convert.ToByte(value)));
                                break;
                            case PnIrtSyncRole.Master:
                            case PnIrtSyncRole.MasterRedundancy:
                                namedValues.Add(new NamedValue(master, Convert.ToByte(value)));
                                break;
                            case PnIrtSyncRole.Slave:
                                namedValues.Add(new NamedValue(slave, Convert.ToByte(value)));
                                break;
                            case PnIrtSyncRole.SecondaryMaster:
                                namedValues.Add(new NamedValue(secondaryMaster, Convert.ToByte(value)));
                                break;
                        }

                    }
                }
            }
            else
            {
                namedValues.Add(new NamedValue(notSynced, Convert.ToByte(PnIrtSyncRole.NotSync)));
            }

            this[IdSyncRoleComboBox].NamedValues = namedValues;
            this[IdSyncRoleComboBox].Refresh(PropertyChangedReason.External, true);
            // A box with one choice or none is disabled. This method only ever turns Enable off,
            // so a box that is already disabled stays disabled. With decentral PDEV
            // parametrization the box is disabled and set to NotSync.
            if (namedValues.Count <= 1)
            {
                this[IdSyncRoleComboBox].Enable = false;
            }
            if (this[IdSyncRoleComboBox].Enable)
            {

                if (IsPdevParametrizationDecentral(ConfigObject))
                {
                    this[IdSyncRoleComboBox].Enable = false;
                    this[IdSyncRoleComboBox].PropertyValue = Convert.ToByte(PnIrtSyncRole.NotSync);
                    return;
                }
                this[IdSyncRoleComboBox].Enable = true;
            }
        }

        private void InitializeSyncDomainControls()
        {
            // Without a sync domain, the labels, the name text box and the sync role combo box are
            // disabled. With a sync domain, only the sync role choices are built.
            if (SyncDomain == null)
            {
                this[IdSyncDomainLabel].Enable = false;
                this[IdSyncDomainNameTextBox].Enable = false;
                this[IdSyncRoleLabel].Enable = false;
                this[IdSyncRoleComboBox].Enable = false;
                this[IdRtClassLabel].Enable = false;
            }
            else
            {
                InitializeSyncRoleComboBox();
            }
        }

        private void SetSendClockFactorOfSlave()
        {
            if (AcfSyncDomain != null)
            {
                // Copies the sync domain's send clock factor to the IO system when it is positive,
                // then posts an info message. Convert.ToByte rounds the float and throws
                // OverflowException for values above 255.
                var scf = AcfSyncDomain.SendClockFactor;
                if (scf > 0)
                {
                    Common.Utility.SetSendClockIosystem(ConfigObject, Convert.ToByte(Convert.ToSingle(scf)));
                    CreateMessage(ConfigObject, "CC_INFO_SEND_CLOCK_MODIFIED", null);
                }
            }
        }

        private void CreateMessage(IConfigBase source, string messageId, string[] parameters)
        {
            // The source's name is always the first message parameter, followed by any extra ones.
            // The message is logged to both the diff view and the message window.
            IFeedbackContext feedbackContext = ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
            var messageParameters = new List<object>() { AttributeUtilities.GetName(source) };
            if (parameters != null)
            {
                messageParameters.AddRange(parameters);
            }

            feedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback",
                   messageId,
                   DisplayStrategy.DiffView | DisplayStrategy.MessageWindow,
                   new MessageCellParameters(null, "", false, messageParameters.ToArray()));
        }

        private bool IsPdevParametrizationDecentral(IConfigBase interfaceSubmodule)
        {
            var accCode = new AttributeAccessCode();
            // Any nonzero PnPdevParametrizationDecentral counts as decentral, and an unreadable
            // value reads as 0.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", accCode, 0) != 0;
        }

        private void RemoveMediaRedundancyIfNotSupported(ICollection<XmlNode> childrenToRemove, XmlNode childNode)
        {
            // The media redundancy section is dropped when MrpSupported is false.
            if (!MrpSupported)
            {
                childrenToRemove.Add(childNode);
            }
        }

        private void SetSynchronizationSection(ICollection<XmlNode> childrenToRemove, XmlNode childNode)
        {
            // The synchronization section is dropped unless three conditions hold: IRT sync is
            // supported, the IRT or IRTflex frame class is available, and the project
            // compatibility major version is 12 or higher. If they hold, the section stays and
            // gets its heading.
            if (!SuppSyncProtocols.Contains(PnIrtSupportedSyncProtocols.IRT) || (!SuppFrameClasses.Contains(PnIoFrameClass.IRTflex) &&
                !SuppFrameClasses.Contains(PnIoFrameClass.IRT)) || ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12)
            {
                childrenToRemove.Add(childNode);
            }
            else
            {
                childNode.Attributes["text"].Value = PNFunctions.Heading_Synchronization;
            }
        }

        private void OnSyncSettingsButtonPressed(object sender, EventArgs e)
        {
            // Switches the dialog to the page identified as PnIrtSyncRole.
            GotoPage("PnIrtSyncRole");
        }

        private void SynchronizationDescriptionProvider
        (
            IPropertyAdapter propertyAdapter,
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText
        )
        {
            // Undo text is built only for the sync role combo box, where Undo_Modify gets the sync
            // role heading, the PROFINET interface heading and the interface name as subkeys 0, 1
            // and 2. Any other adapter, or a null command, gets "default" for all three texts.
            if (command == null)
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
                return;
            }
            var subkeys = new object[3];
            subkeys[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            subkeys[2] = AttributeUtilities.GetName(ConfigObject);
            if (propertyAdapter.PropertyName == IdSyncRoleComboBox)
            {
                subkeys[0] = Common.Utility.GetResourceString("Heading_SyncRole");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), subkeys);
                detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (MultiLanguageString)"ReturnTooltipText";
            }
            else
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
                return;
            }
        }

        private void RealtimeOptionsDescriptionProvider
        (
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText
        )
        {
            // Outputs "default" for all three texts for any command, null included.
            if (command == null)
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
                return;
            }
            var subkeys = new object[3];
            subkeys[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            subkeys[2] = AttributeUtilities.GetName(ConfigObject);

            simpleDescription = (MultiLanguageString)"default";
            detailedDescription = (MultiLanguageString)"default";
            tooltipText = (MultiLanguageString)"default";
        }
    }
}
