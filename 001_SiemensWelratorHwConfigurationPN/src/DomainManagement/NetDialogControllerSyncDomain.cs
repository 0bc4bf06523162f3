/*
 * Drives the property dialog for one PROFINET sync domain. The constructor resolves the domain's
 * subnet, the subnet's domain management ACF and a business-logic aspect container, and it throws
 * if the subnet or the ACF is missing. CreatePropertyAdapters binds each dialog control id to
 * getter and setter handlers. GetClientCallbacks registers this controller under "secSync_<n>"
 * prefixed target ids, so the dialog calls back to build the IO systems grid, the participants
 * grid and the bandwidth image. The lifecycle runs in order: OnDialogInitialized registers events
 * and the grid command target, and OnDialogDestroy unregisters them and disposes the controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces.Metadata;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Core;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
    {
        private const string m_DeleteCommand = "Application.Delete";
        private const string m_AddIOSystem = "Hwcn.AddIOSystem";
        private const string m_DelObjectType = "PropertyViewDummySelection";
        /// <summary>
        /// Id passed to the meta service in GetXmlDialogContainingNode to fetch this dialog's XML
        /// node.
        /// </summary>
        private const string m_DialogId = "PN_DomainManagement_Dialog";
        private const int m_SyncDomainNameMaxLength = 64;
        private const float m_SendClockGetFactor = 0.03125F;
        private const long m_SendClockFactorErrorValue = -1;
        private const int m_NanoToMicroDivisor = 1000;
        /// <summary>
        /// .NET custom format with three fixed decimals, so 1.5 renders as "1.500" and 12.3456 as
        /// "12.346".
        /// </summary>
        private const string m_NumberFormatString = "0.000";

        /// <summary>
        /// Supplies the ConfigObject handed to the base class, the domain name used to work out the
        /// domain number, and the sync master lookup.
        /// </summary>
        private readonly AcfSyncDomain m_AcfSyncDomain;
        /// <summary>
        /// Found by name on the subnet's ACF manager in the constructor; construction fails with
        /// ArgumentException when it cannot be found.
        /// </summary>
        private readonly AcfDomainManagement m_AcfDomainManagement;
        private readonly ISyncDomainBLAspectContainer m_SyncDomainBLAspectContainer;
        private readonly IServiceProvider m_ViewContext;

        private IConfigBase m_SyncMaster;

        private IGrid m_SyncDomainIoSystemsGrid;
        /// <summary>
        /// Created and given its columns in the constructor, before any grid exists, so the
        /// container callback can fill the grid right away.
        /// </summary>
        private readonly SyncDomainIoSystemsViewData m_SyncDomainIoSystemsViewData;
        private BrowsableCollection m_CandidatesCollection;

        private IGrid m_SyncDomainParticipantsGrid;

        internal SyncDomainParticipantsViewData ParticipantsViewData
        {
            get { return m_SyncDomainParticipantsViewData; }
        }

        /// <summary>
        /// Receives this controller at construction; OnDialogDestroy walks its Items and
        /// unregisters each participant's events.
        /// </summary>
        private readonly SyncDomainParticipantsViewData m_SyncDomainParticipantsViewData;

        /// <summary>
        /// Grid command routing is registered in OnDialogInitialized and removed by
        /// UnregisterCommands and OnDialogDestroy.
        /// </summary>
        private ICommandRouter m_IoSystemsGridCommandRouter;
        private IoSystemsGridCommandTarget m_IoSystemsGridCommandTarget;

        /// <summary>
        /// The constructor creates one picture box, and SyncDomainBandwidthImageContainerCallback
        /// replaces it with the instance actually added to the dialog.
        /// </summary>
        Siemens.Automation.UI.Controls.PictureBox m_SyncDomainBandwidthPictureBox;

        private bool m_SendClockModified;

        /// <summary>
        /// Set only when the constructor gets a non-null view context; otherwise this field and
        /// m_ServiceContainer stay null.
        /// </summary>
        readonly IoSystemsObjectPickerContext m_ObjectPickerContext;
        readonly ServiceContainer m_ServiceContainer;
        private bool m_IsDisposed;
        /// <summary>
        /// Records whether the domain already had a sync master at construction time.
        /// </summary>
        private bool m_PreviouslySynchronized;
        private bool m_IsReadOnly;

        /// <summary>
        /// Column heading texts, resolved from the PNFunctions resource type when converted to
        /// string.
        /// </summary>
        private MultiLanguageString s_IoSystemName = new MultiLanguageString("Heading_Station_IoSystems",
            typeof(PNFunctions));

        private MultiLanguageString s_DeviceName = new MultiLanguageString("Heading_Station_DeviceNames",
            typeof(PNFunctions));

        private MultiLanguageString s_RtClass = new MultiLanguageString("Heading_RtClasses",
            typeof(PNFunctions));

        private MultiLanguageString s_SyncRole = new MultiLanguageString("Heading_SyncType",
            typeof(PNFunctions));

        private MultiLanguageString s_RedundancyLevel = new MultiLanguageString("Heading_RedundancyLevel",
            typeof(PNFunctions));

        private MultiLanguageString s_DfpGroup = new MultiLanguageString("Heading_DfpGroup",
            typeof(PNFunctions));

        private MultiLanguageString s_IsSyncMaster = new MultiLanguageString("Heading_SyncMaster",
            typeof(PNFunctions));

        private PnIrtBandwidthLevel m_InitialLevel;
        /// <summary>
        /// Created once in the constructor; the bandwidth image callback uses it to resolve the
        /// help-topic tooltip.
        /// </summary>
        private readonly ITipInfoProvider m_TipInfoProvider;

        private ITipInfoProvider TipInfoProvider
        {
            get { return m_TipInfoProvider; }
        }

        /// <summary>
        /// Every control id starts empty and gets its value from AssignControlIds, which
        /// CreatePropertyAdapters calls before creating any adapter.
        /// </summary>
        private string m_IdSyncDomainNameTextBox = string.Empty;
        private string m_IdSyncDomainConvertedNameTextBox = string.Empty;
        private string m_IdSyncDomainSendClockComboBox = string.Empty;
        private string m_IdDefaultSyncDomainCheckBox = string.Empty;
        private string m_IdActivateMrtDiagnosticsCheckBox = string.Empty;
        private string m_IdActivateExpertModeCheckBox = string.Empty;
        private string m_IdPermitUsageOfFastForwardingCheckBox = string.Empty;
        private string m_IdSyncDomainBandwidthLevelComboBox = string.Empty;
        private string m_IdMaximumCyclicBandwidthTextBox = string.Empty;
        private string m_IdReservedIrtBandwidthTextBox = string.Empty;
        private string m_IdReservedIrtBandwidthRatioTextBox = string.Empty;
        private string m_IdCalculatedPartIrtTextBox = string.Empty;
        private string m_IdCalculatedPartRtTextBox = string.Empty;
        private string m_IdNotUsedPartTextBox = string.Empty;
        private string m_IdCalcBandwidthForCyclicTextBox = string.Empty;
        private string m_IdCalculatedPartIrtPercentageTextBox = string.Empty;
        private string m_IdCalculatedPartRtPercentageTextBox = string.Empty;
        private string m_IdNotUsedPartPercentageTextBox = string.Empty;
        private string m_IdCalcBandwidthForCyclicPercentageTextBox = string.Empty;

        /// <summary>
        /// Computed on every read, so the answer follows both the current section and the domain's
        /// present number.
        /// </summary>
        public bool IoSystemDeletionEnabled
        {
            get
            {
                var numberOfDomain = DomainManagementUtility.GetNumberOfDomain(m_AcfSyncDomain.ConfigObject, m_AcfSyncDomain.DomainName);
                // Deletion is allowed only while the current section id contains this domain's
                // "secSync_<n>" prefix, not followed by a further digit.
                return ContainsDomainPrefix(CurrentSection, "secSync_" + numberOfDomain);
            }
        }

        /// <summary>
        /// Checks each ordinal occurrence of prefix and accepts one that ends the string or is
        /// followed by a non-digit. Example: with prefix "secSync_1", "secSync_12.X" gives false
        /// because the only match is followed by '2'. "secSync_12.secSync_1.Y" gives true because
        /// the second match at index 11 ends at index 20, which is '.'.
        /// </summary>
        private static bool ContainsDomainPrefix(string section, string prefix)
        {
            int index = section.IndexOf(prefix, StringComparison.Ordinal);
            while (index >= 0)
            {
                int end = index + prefix.Length;
                if (end == section.Length || !char.IsDigit(section[end]))
                {
                    return true;
                }

                // The search restarts one character after the last match, so no later or
                // overlapping occurrence is skipped.
                index = section.IndexOf(prefix, index + 1, StringComparison.Ordinal);
            }

            return false;
        }

        /// <summary>
        /// Work is done in order: view data with columns, the picture box, the tip provider,
        /// optional picker and service container, then the subnet and ACF lookups. The lookups can
        /// throw, so any failure comes after the view data already exists.
        /// </summary>
        public NetDialogControllerSyncDomain(AcfSyncDomain acfSyncDomain, IServiceProvider viewContext, bool isReadonly = false)
            : base(acfSyncDomain.ConfigObject)
        {
            this.m_AcfSyncDomain = acfSyncDomain;
            this.m_ViewContext = viewContext;
            this.m_IsReadOnly = isReadonly;

            this.m_SyncDomainIoSystemsViewData = new SyncDomainIoSystemsViewData();
            // The participants view data gets the ConfigObject already set by the base
            // constructor, together with this controller.
            this.m_SyncDomainParticipantsViewData = new SyncDomainParticipantsViewData(ConfigObject, this);
            this.m_SyncDomainIoSystemsViewData.CreateColumns();
            this.m_SyncDomainParticipantsViewData.CreateColumns();
            this.m_SyncDomainBandwidthPictureBox = new Siemens.Automation.UI.Controls.PictureBox();
            this.m_TipInfoProvider = TipInfoProviderFactory.Create();
            
            // A null view context is accepted; it only skips the object picker context and the
            // service container.
            if (this.m_ViewContext != null)
            {
                // The working context from the view context is shared by the picker context and
                // the service container.
                var workingContext = (Siemens.Automation.Basics.IWorkingContext)this.m_ViewContext
                    .GetService(typeof(Siemens.Automation.Basics.IWorkingContext));
                this.m_ObjectPickerContext = new IoSystemsObjectPickerContext(workingContext);
                this.m_ServiceContainer = new ServiceContainer();
                this.m_ServiceContainer.AddService(typeof(Siemens.Automation.Basics.IWorkingContext), workingContext);
            }

            var linkAccess = ConfigObject.LinkAccess;
            // The subnet is reached through the DomainData.Subnet link of the domain's config
            // object.
            var subnetObj = linkAccess.GetLinkedObject((int)DomainData.Subnet);
            if (subnetObj == null)
            {
                throw new ArgumentException("subnet");
            }

            m_AcfDomainManagement = subnetObj.AcfManager.GetAcfByName("AcfDomainManagement") as AcfDomainManagement;
            if (m_AcfDomainManagement == null)
            {
                throw new ArgumentException("m_AcfDomainManagement");
            }

            // One aspect container per controller, bound to the same config object.
            this.m_SyncDomainBLAspectContainer = new Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container.SyncDomainBLAspectContainer(ConfigObject);

            // The sync master is read once here; later changes do not update this flag.
            m_PreviouslySynchronized = m_AcfSyncDomain.GetSyncMasterCore() != null;
        }

        /// <summary>
        /// Splits parameters at its first '.' into an attribute name and a remainder that becomes
        /// the control id's prefix. If there is no '.', IndexOf returns -1 and Substring throws.
        /// Example: "PnMaxIoCyclicBandwidth.secSync_2" with numberOfDomain 2 yields ControlId
        /// "secSync_2.MaximumCyclicBandwidthTextBox" and TreeNodeId "secSync_2_DetailsHeader".
        /// </summary>
        public static void SetGoToInformation(IMethodData methodData, string parameters, int numberOfDomain)
        {
            string controlId = string.Empty;
            string treeNodeId = string.Empty;
            string parameter1 = parameters.Substring(0, parameters.IndexOf(".", StringComparison.CurrentCulture));
            string parameter2 = parameters.Substring(parameters.IndexOf(".", StringComparison.CurrentCulture) + 1);
            string controlIdPrefix = "secSync_" + numberOfDomain;

            switch (parameter1)
            {
                case "PnIoSendClockFactor":
                    controlId = parameter2 + ".SyncDomainSendClockComboBox";
                    treeNodeId = controlIdPrefix + "_MainHeader";
                    break;
                // Both attributes lead to the participants grid container under the participants
                // header.
                case "PnIrtSyncRole":
                case "PnIrtArStartupMode":
                    controlId = parameter2 + ".SyncDomainParticipantsContainer";
                    treeNodeId = controlIdPrefix + "_ParticipantsHeader";
                    break;
                case "PnResSyncCyclicRatio":
                    controlId = parameter2 + ".ReservedIrtBandwidthRatioTextBox";
                    treeNodeId = controlIdPrefix + "_DetailsHeader";
                    break;
                case "PnMaxIoCyclicBandwidth":
                    controlId = parameter2 + ".MaximumCyclicBandwidthTextBox";
                    treeNodeId = controlIdPrefix + "_DetailsHeader";
                    break;
                // Any other attribute leaves controlId empty, which selects the false branch
                // below.
                default:
                    break;
            }

            // Arguments are written only on success; for an unmapped attribute they stay untouched
            // and ReturnValue is false.
            if (!string.IsNullOrEmpty(controlId))
            {
                methodData.Arguments["ControlId"] = controlId;
                methodData.Arguments["TreeNodeId"] = treeNodeId;
                methodData.ReturnValue = true;
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }

        /// <summary>
        /// Public entry for removing the grid command target; OnDialogDestroy does the same during
        /// teardown.
        /// </summary>
        public void UnregisterCommands()
        {
            UnregisterIoSystemsGridCommandTarget();
        }

        /// <summary>
        /// Called by the dialog through the target id from GetClientCallbacks. It builds the grid,
        /// attaches it to the given container and then loads the rows. A null container returns
        /// before any grid is created.
        /// </summary>
        public void SyncDomainIoSystemsContainerCallback(System.Windows.Forms.Control control)
        {
            if (control == null) { return; }

            CreateSyncDomainIoSystemsGrid();

            // The grid is attached only if its implementation is a WinForms Control; the reload
            // still runs either way.
            Control controlControl = this.m_SyncDomainIoSystemsGrid as Control;

            if (controlControl != null)
            {
                controlControl.AccessibleName = @"SyncDomainIoSystems_Grid";
                control.Controls.Add(controlControl);
            }

            // Passing null reloads the IO systems without a specific item to act on.
            ReloadSyncDomainIoSystems(null);
        }

        /// <summary>
        /// Unlike the IO systems callback, this one only creates and attaches the grid and does not
        /// load rows here.
        /// </summary>
        public void SyncDomainParticipantsContainerCallback(System.Windows.Forms.Control control)
        {
            if (control == null) { return; }

            CreateSyncDomainParticipantsGrid();

            Control controlControl = this.m_SyncDomainParticipantsGrid as Control;

            if (controlControl != null)
            {
                controlControl.AccessibleName = @"SyncDomainParticipants_Grid";
                control.Controls.Add(controlControl);
            }
        }

        /// <summary>
        /// Creates the picture box that the dialog shows, runs the domain's calculation sequence,
        /// attaches a help-linked tooltip and finally draws the bandwidth image into the box.
        /// </summary>
        public void SyncDomainBandwidthImageContainerCallback(System.Windows.Forms.Control control)
        {
            if (control == null) { return; }

            // Replaces the constructor's picture box, so SyncDomainBandwidthImage.Draw paints the
            // instance that is actually in the container.
            m_SyncDomainBandwidthPictureBox = new Siemens.Automation.UI.Controls.PictureBox();
            control.Controls.Add(m_SyncDomainBandwidthPictureBox);

            m_AcfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, 31);

            string toolTipText = new Siemens.Automation.Basics.MultiLanguageString("Tooltip_ReservedIrtBandwitdh",
                typeof(PNFunctions)).ToString();

            // Resolves help topic 8016 of "CTHWC" to an image path; the path is then turned into
            // TipInfo for the tooltip.
            m_TipInfoProvider.ResolveHelpReference(
                new HelpTopicReference("CTHWC", 8016),
                null,
                out string imagePathHelpTopic,
                out Dictionary<string, System.IO.Stream> imageMapHelpTopic);

            m_TipInfoProvider.TryResolve(imagePathHelpTopic, null, out TipInfo tipInformation);

            var tooltipInformation = new ToolTipInfo(toolTipText, tipInformation);
            tooltipInformation.SetToolTip(m_SyncDomainBandwidthPictureBox);

            SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
        }

        /// <summary>
        /// Standard dispose pattern: the real release happens in Dispose(bool), and finalization is
        /// suppressed afterwards. OnDialogDestroy calls this method itself.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With a null page name the whole containing node is returned. Otherwise an XPath query
        /// returns the Page child whose name attribute matches, or null when none matches.
        /// </summary>
        protected override System.Xml.XmlNode ConstructXmlDialogContainingNode(string pageName)
        {
            var xnDialogContainingNode = base.ConstructXmlDialogContainingNode(pageName);
            if (pageName == null) { return xnDialogContainingNode; }

            return xnDialogContainingNode.SelectSingleNode(String.Format("//Page[@name='{0}']", pageName));
        }

        /// <summary>
        /// Fetches the dialog node by m_DialogId and clears its inner XML, then returns its parent
        /// as the containing node.
        /// </summary>
        protected override System.Xml.XmlNode GetXmlDialogContainingNode()
        {
            XmlNode xnCurrent = ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetDialog(m_DialogId);
            if (xnCurrent.InnerXml != null)
            {
                xnCurrent.InnerXml = String.Empty;
            }

            return xnCurrent.ParentNode;
        }

        /// <summary>
        /// AssignControlIds must run first, because every adapter below is keyed by one of the
        /// control id fields, which are empty until then. Adapters created with a getter only show
        /// computed values, and some others are explicitly set read-only after they are added.
        /// </summary>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null) { throw new ArgumentNullException("propertyContainer"); }
            base.CreatePropertyAdapters(propertyContainer);

            AssignControlIds();

            // The name adapter has a setter, a second-level validator and a description provider,
            // and it refreshes on changes to the "Name" attribute.
            PropertyAdapterBase pa = CreateThinPropertyAdapter(m_IdSyncDomainNameTextBox, typeof(String),
                GetHandlerSyncDomainNameTextBox,
                SetHandlerSyncDomainNameTextBox);
            ((ThinPropertyAdapter)pa).PropertyValidationValidateValue = SecondLevelValidationSyncDomainNameTextBox;
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;
            
            propertyContainer.Add(pa);

            RegisterForAttributeChange("Name", pa);

            // The converted name is read-only and also tracks "Name", so it updates together with
            // the editable name.
            pa = CreateThinPropertyAdapter(m_IdSyncDomainConvertedNameTextBox, typeof(String),
                GetHandlerSyncDomainConvertedNameTextBox);

            propertyContainer.Add(pa);

            RegisterForAttributeChange("Name", pa);

            pa = CreateThinPropertyAdapter(m_IdSyncDomainSendClockComboBox, typeof(String),
                GetHandlerSyncDomainSendClockComboBox,
                SetHandlerSyncDomainSendClockComboBox);
            ((ThinPropertyAdapter)pa).PropertyValidationValidateValue = SecondLevelValidationSyncDomainSendClockComboBox;
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, 3);

            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdDefaultSyncDomainCheckBox, typeof(Boolean),
                GetHandlerDefaultSyncDomainCheckBox);

            propertyContainer.Add(pa);

            RegisterForAttributeChange("PnIsDefaultDomain", pa);
            // The default-domain flag is display-only: it is set read-only right after it is
            // added, and it refreshes on "PnIsDefaultDomain".
            this[m_IdDefaultSyncDomainCheckBox].ReadOnly = true;

            pa = CreateThinPropertyAdapter(m_IdActivateMrtDiagnosticsCheckBox, typeof(Boolean),
                GetHandlerActivateMrtDiagnosticsCheckBox,
                SetHandlerActivateMrtDiagnosticsCheckBox);
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;

            propertyContainer.Add(pa);
            RegisterForAttributeChange("PnIrtMrpdDiagnosis", pa);

            pa = CreateThinPropertyAdapter(m_IdActivateExpertModeCheckBox, typeof(Boolean),
                GetHandlerActivateExpertModeCheckBox,
                SetHandlerActivateExpertModeCheckBox);
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;

            propertyContainer.Add(pa);
            RegisterForAttributeChange("PnIrtSyncDomainExpertMode", pa);

            // Toggling expert mode re-initializes the bandwidth level, the send clock and
            // fast-forwarding controls through OnExpertModeChanged.
            pa.PropertyChanged += OnExpertModeChanged;

            pa = CreateThinPropertyAdapter(m_IdPermitUsageOfFastForwardingCheckBox, typeof(Boolean),
                GetHandlerPermitUsageOfFastForwardingCheckBox,
                SetHandlerPermitUsageOfFastForwardingCheckBox);
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;

            propertyContainer.Add(pa);
            RegisterForAttributeChange("PnIrtSyncDomainFFW", pa);
            ((ThinPropertyAdapter)pa).PropertyValidationValidateValue = SecondLevelValidationSyncDomainPermitUsageOfFastForwardingCheckbox;

            // Runs right after the fast-forwarding adapter is added, so the checkbox starts in a
            // state consistent with the current settings.
            InitializeFFWCheckBox();

            // For the bandwidth level, the attribute-change subscription and the validator are set
            // up before the adapter is added, and the combo box is initialized after that.
            pa = CreateThinPropertyAdapter(m_IdSyncDomainBandwidthLevelComboBox, typeof(Int32),
                GetHandlerSyncDomainBandwidthLevelComboBox,
                SetHandlerSyncDomainBandwidthLevelComboBox);

            RegisterForAttributeChange("PnIrtBandwidthLevel", pa);
            ((ThinPropertyAdapter)pa).PropertyValidationValidateValue = SecondLevelValidationSyncDomainBandwidthLevelComboBox;
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;

            propertyContainer.Add(pa);

            InitializeBandwidthLevelComboBox();

            pa = CreateThinPropertyAdapter(m_IdMaximumCyclicBandwidthTextBox, typeof(String),
                GetHandlerMaximumCyclicBandwidthTextBox,
                SetHandlerMaximumCyclicBandwidthTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            // The maximum cyclic bandwidth has a setter, but it is still locked read-only in the
            // dialog.
            this[m_IdMaximumCyclicBandwidthTextBox].ReadOnly = true;

            pa = CreateThinPropertyAdapter(m_IdReservedIrtBandwidthTextBox, typeof(String),
                GetHandlerReservedBandwidthTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            // Of the bandwidth fields, only the reserved ratio is editable with validation; the
            // absolute, percentage and calculated values below are read-only outputs.
            pa = CreateThinPropertyAdapter(m_IdReservedIrtBandwidthRatioTextBox, typeof(String),
                GetHandlerReservedBandwidthRatioTextBox,
                SetHandlerReservedBandwidthRatioTextBox);
            ((ThinPropertyAdapter)pa).PropertyValidationValidateValue = SecondLevelValidationReservedBandwidthRatioTextBox;
            pa.DescriptionProvider = SyncDomainsDescriptionProvider;
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            // These adapters come from dedicated factory methods instead of the
            // CreateThinPropertyAdapter pattern used for the others.
            pa = CreateAdapterCalculatedPartIrtTextBox();
            propertyContainer.Add(pa);

            pa = CreateAdapterCalculatedPartRtTextBox();
            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdNotUsedPartTextBox, typeof(String),
                GetHandlerNotUsedPartTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            pa = CreateAdapterCalcBandwidthForCyclicTextBox();
            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdCalculatedPartIrtPercentageTextBox, typeof(String),
                GetHandlerCalculatedPartIrtPercentageTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdCalculatedPartRtPercentageTextBox, typeof(String),
                GetHandlerCalculatedPartRtPercentageTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdNotUsedPartPercentageTextBox, typeof(String),
                GetHandlerNotUsedPartPercentageTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);

            pa = CreateThinPropertyAdapter(m_IdCalcBandwidthForCyclicPercentageTextBox, typeof(String),
                GetHandlerCalcBandwidthForCyclicDataPercentageTextBox);
            pa.TypeConverter = new DecimalTypeConverter(InputType.Float, true);

            propertyContainer.Add(pa);
        }

        /// <summary>
        /// Keeps the dependent controls in step whenever the user changes expert mode through its
        /// adapter.
        /// </summary>
        private void OnExpertModeChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            InitializeBandwidthLevelComboBox();
            InitializeSendClockComboBox();
            InitializeFFWCheckBox();
        }

        /// <summary>
        /// Throws on null args. A bandwidth level change re-initializes its combo box, and an
        /// expert mode change refreshes that combo box. The base handler runs after these updates.
        /// </summary>
        protected override void OnObjectChanged(ObjectChangedEventArgs args)
        {
            if (args == null) { throw new ArgumentNullException(@"args"); }

            switch (args.Attribute)
            {
                case "PnIrtBandwidthLevel":
                    InitializeBandwidthLevelComboBox();
                    break;
                case "PnIrtSyncDomainExpertMode":
                    RefreshControl(m_IdSyncDomainBandwidthLevelComboBox);
                    break;
            }

            base.OnObjectChanged(args);
        }

        /// <summary>
        /// Events and the grid command target are registered only after base initialization has
        /// completed.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            RegisterEvents();
            RegisterIoSystemsGridCommandTarget();
        }

        /// <summary>
        /// Adds three client callbacks, all pointing at this controller, under ids prefixed with
        /// "secSync_&lt;n&gt;". Example: domain number 2 gives
        /// "secSync_2.SyncDomainIoSystemsContainerTargetId". Dictionary.Add throws if the base
        /// already supplied one of these keys.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            IDictionary<string, object> dictionary = base.GetClientCallbacks();
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, object>();
            }

            // The domain number here comes from the config object's name attribute, while other
            // members use m_AcfSyncDomain.DomainName.
            var name = AttributeUtilities.GetName(ConfigObject);
            var numberOfDomain = DomainManagementUtility.GetNumberOfDomain(m_AcfSyncDomain.ConfigObject, name);
            var controlIdPrefix = "secSync_" + numberOfDomain;

            dictionary.Add(controlIdPrefix + "." + "SyncDomainIoSystemsContainerTargetId",
                this);
            dictionary.Add(controlIdPrefix + "." + "SyncDomainParticipantsContainerTargetId",
                this);
            dictionary.Add(controlIdPrefix + "." + "SyncDomainBandwidthImageContainerTargetId",
                this);
            return dictionary;
        }

        /// <summary>
        /// Teardown order: the base teardown, then each participant item's events, then the
        /// controller's own events and the grid command target, and last Dispose.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy();
            
            foreach (SyncDomainParticipantsGridItem syncDomainParticipant in this.m_SyncDomainParticipantsViewData.Items)
            {
                syncDomainParticipant.UnregisterEvents();
            }

            UnregisterEvents();
            UnregisterIoSystemsGridCommandTarget();
            Dispose();
        }
    }
}
