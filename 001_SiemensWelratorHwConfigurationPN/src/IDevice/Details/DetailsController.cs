/*
 * Builds the details part of the I-device transfer-area dialog for one virtual submodule position.
 * It fills a property container with controllers for the local and remote partners and for the
 * forward and, when present, reverse address data, and it builds the matching XML dialog page.
 * FillPropertyContainer runs the name/type step first, which may install a client details
 * controller and a list of property keys to skip; later AddPropertyController calls check that
 * list, and CreateSlotXML lets the client edit the template. CreateSlotXML loads a dialog template
 * and removes controls the local or remote station cannot use. It clones the forward section into
 * a reverse section when both directions exist, then appends the details-node suffix to the page
 * name, control ids and Tag values so several pages can coexist. Dispose unsubscribes from the
 * remote partner adapter and drops the held references.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Opns.ObjectModel.HardwareConfiguration;
    using Siemens.Automation.Opns.ObjectModel.HardwareConfiguration.GenericDialog;
    using Siemens.Automation.UI.Controls.GridView;
    using Siemens.Automation.UI.Controls.GridView.Suitcase.Highbay;
    using Siemens.Automation.UI.Controls.PropertyViewControl;
    using Siemens.Automation.UI.Controls.XDS.BasicTypes;
    using Siemens.Automation.UI.Controls.XDS.ObjectDetailsGrid;
    using Siemens.Automation.UI.Controls.XDS.SimcoUtility;
    using Siemens.Automation.UI.Controls.XDS.Toolbox;
    using Siemens.Automation.UI.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.CrossEngineering;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
    using Siemens.Welrator.HwConfiguration.Meta;
    using Siemens.Welrator.HwConfiguration.Opns.ObjectModel.Hwcn.MainSections;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode.Details;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.View;
    using Siemens.Welrator.HwConfiguration.Services;
    using Siemens.Welrator.HwConfiguration.UI.API;
    using Siemens.Automation.UI.WorkingContext.Contracts;
    using Siemens.Shared.Contracts.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.Meta.Instantiation;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.CrossEngineering.Services;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Diagnostics.Extensions;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Interpretation.Service;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Strategy;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PlugAndPlay.Details;
    using Siemens.Welrator.HwConfiguration.Common.Configuration;
    using Siemens.Welrator.HwConfiguration.Basics.Services;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.DomainModel.Accessors;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.CommunicationRelationships.Details;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// Cross-place helper class
    /// </summary>
    public class DetailsController : IDetailsControllerBase, IDisposable, IEnvironmentalReadOnlyStatePropagator
    {
        /// <summary>
        /// Built once in the constructor from the working context of the interface submodule's
        /// facade and handed to every IDeviceIOTypeController this class creates.
        /// </summary>
        private readonly IQCurrentMnemonicString m_IQCurrentMnemonicString;
        /// <summary>
        /// Keys of property controllers that must not be added to the container; null means nothing
        /// is filtered. It is filled by FireGetAMMetaInfoDetailsDialogNameCommand and extended with
        /// "BidirectionalAddressMapping" when isochronous mode is supported.
        /// </summary>
        private List<string> m_NotUsedBaseAMProperties;
        /// <summary>
        /// Interface submodule that owns the local and remote virtual I-devices; it is non-null
        /// from construction until Dispose clears it.
        /// </summary>
        private IConfigBase m_InterfaceSubmodule;
        /// <summary>
        /// Position of the virtual submodule inside each virtual I-device; every lookup through
        /// VirtualObjectsUtility.GetVirtualSubmodule uses it. SetSelectedDetailsPageData can change
        /// it, but the cached PipObLink and isochron flags below are kept across that call.
        /// </summary>
        private int m_virtualSubmodulePosition;
        /// <summary>
        /// Cast to IPropertyViewUpdate in UpdateAllControls and passed to the PipOb picker as its
        /// section change notification.
        /// </summary>
        private IPropertyViewControlWrapper m_PvcWrapper;
        /// <summary>
        /// Source of the AddressMapController, whose PossibleTypeElements decide the communication
        /// type and which the address, length, process image and name controllers receive.
        /// </summary>
        private IDeviceAddressMapController m_IDeviceAddressMapController;
        private PnIDeviceModel m_IDeviceModel;
        private PnVirtualDeviceDialogController m_PnVirtualDeviceDialogController;
        /// <summary>
        /// Null until LocalSupportsPipObLink is first read; after that it holds the result for the
        /// lifetime of this object.
        /// </summary>
        private bool? m_localSupportsPipObLink;
        /// <summary>
        /// Cache for RemoteSupportsPipObLink, used only when the interface submodule is not
        /// shared-I-device capable.
        /// </summary>
        private bool? m_remoteSupportsPipObLink;
        /// <summary>
        /// Set in FillPropertyContainerNameTypeClient for non-IO communication types only; it
        /// receives length edit callbacks, may edit the slot XML and is disposed together with this
        /// object.
        /// </summary>
        private IDeviceDetalisControllerClient m_ClientDetailsController;
        /// <summary>
        /// Appended to the page name, every control id and every Tag value so the page and its
        /// controls get unique names, e.g. suffix 4 gives page "DetailsNode4".
        /// </summary>
        private int m_DetailsNodeIdSuffix;
        /// <summary>
        /// Nullable cache behind IsIsochronSupported; null means not yet known.
        /// </summary>
        private bool? m_IsIsochronSupported;
        /// <summary>
        /// Controllers whose Refresh is called by UpdateRefreshableControls; each non-dummy fill
        /// adds its process image controller here, and Dispose sets the list to null.
        /// </summary>
        private List<DetailsPropertyControllerBase> m_ControlsShouldBeRefreshed = new List<DetailsPropertyControllerBase>();

        /// <summary>
        /// Get detailsControllerfor test case
        /// </summary>

        internal PnVirtualDeviceDialogController PnVirtualDeviceDialogController
        {
            get
            {
                // Same instance the constructor refused to accept as null; it becomes null after
                // Dispose.
                return m_PnVirtualDeviceDialogController;
            }
        }

        /// <summary>
        /// Detailsnode type string for forward mode
        /// </summary>
        private readonly string s_DetailsNodeCatForward = "DetailsNodeCatForward";
        /// <summary>
        /// The list of controls are NOT required for a dynamic AM in the DetailsNodeCatReverse section
        /// </summary>
        private readonly List<string> s_UnnecessaryControlsInReverseNode = new List<string>
        {
            "PROFIEnergyControlUnit",
            "TransferAreaNameControlUnit",
            "TransferAreaTypeControlUnit",
            "TransferAreaTypeControlUnit",
            "LabelControlUnit",
            "MSPictureContainerControlUnit",
            "DataExchangeControlUnit",
            "CommentControlUnit",
            "BidirectionalAddressMappingControlUnit"
        };

        /// <summary>
        /// iDevice address mapping controller
        /// </summary>
        internal ClientAddressMapControllerBase IDeviceAddressMapController
        {
            get
            {
                // Exposed as its base type; the address, length and process image controllers read
                // AddressMapController through it.
                return m_IDeviceAddressMapController;
            }
        }

        /// <summary>
        /// Virtual enabled status
        /// </summary>
        public bool HasLocal
        {
            get
            {
                // True only when a local virtual I-device exists, it holds a submodule at
                // PositionNumber, and the interface submodule marks the virtual I-device as always
                // used. For example, a local submodule with any other mandatory setting still
                // yields false, so the local forward and reverse fields are filled with dummy
                // controllers.
                var localDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true);
                // The attribute is stored as uint and cast straight to the enum before the
                // comparison below.
                var isMandatIDev = (PnVirtualIDeviceMandatory)InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(HwcnBasicsConstants.PnVirtualIDeviceMandatory);
                var returnValue = false;
                if (localDevice != null && VirtualObjectsUtility.GetVirtualSubmodule(localDevice, PositionNumber) != null &&
                    isMandatIDev == PnVirtualIDeviceMandatory.VirtualIDeviceAlwaysUsed)
                {
                    returnValue = true;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Virtual enabled status
        /// </summary>
        public bool HasRemote
        {
            get
            {
                // Unlike HasLocal, no mandatory attribute is checked here: a remote virtual
                // I-device with a submodule at PositionNumber is enough.
                var remoteDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false);
                if (remoteDevice == null)
                {
                    return false;
                }

                return VirtualObjectsUtility.GetVirtualSubmodule(remoteDevice, PositionNumber) != null;
            }
        }

        private bool IsRemotePartDisabled
        {
            get
            {
                // False whenever no remote submodule exists at PositionNumber, so only an existing
                // remote submodule can disable the remote part.
                var virtualDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false);
                var submodule = virtualDevice != null ? VirtualObjectsUtility.GetVirtualSubmodule(virtualDevice, PositionNumber) : null;
                if (submodule == null)
                {
                    return false;
                }

                var submoduleImpl = DomainObjectFactorySID.FromVirtualSubmodule(submodule.ConfigObject);
                // Submodules that are not part of a shared I-device are never disabled.
                if (!submoduleImpl.BelongsToSharedIDevice) return false;

                var sharedAccessResult = submoduleImpl.SharedAccess;
                // Disabled when the shared access owner is unknown or lies outside this project;
                // the remote address fields then become dummies and the remote PipOb picker is
                // shown disabled.
                return sharedAccessResult.IsUnknown || sharedAccessResult.IsOutsideOfProject;

            }
        }

        /// <summary>
        /// Enables/Disables the reverse field
        /// </summary>
        public bool HasReverse
        {
            get
            {
                // The remote virtual I-device is tried first and the local one is the fallback, so
                // with both present the remote submodule decides.
                var virtualDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false) ??
                                    NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true);
                if (virtualDevice == null)
                {
                    return false;
                }

                var submodule = VirtualObjectsUtility.GetVirtualSubmodule(virtualDevice, PositionNumber);
                if (submodule == null)
                {
                    return false;
                }

                IPropertyContainer forwardPimPc = null;
                IPropertyContainer reversePimPc = null;
                // Fills both references with the submodule's address objects; a reverse direction
                // exists only when both a forward and a reverse address object are found.
                IDeviceUtility.GetAddressObjects((IConfigBase)submodule, ref reversePimPc, ref forwardPimPc);

                return reversePimPc != null && forwardPimPc != null;
            }
        }

        public bool IsFProxyCDTypedVirtualSubmodule
        {
            get
            {
                // Checks the local virtual I-device first and falls back to the remote one, the
                // opposite order to HasReverse.
                var virtualDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true) ??
                                    NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false);
                if (virtualDevice == null)
                {
                    return false;
                }

                var submodule = VirtualObjectsUtility.GetVirtualSubmodule(virtualDevice, PositionNumber);
                if (submodule == null)
                {
                    return false;
                }

                // True when the submodule's communication type is CNDeviceUnit;
                // FillPropertyContainer then registers the remote forward address controller for
                // refreshing.
                return IDeviceUtility.IsCommunicationTypeOf(submodule, (int)AMCommunicationType.CNDeviceUnit);
            }
        }

        /// <summary>
        /// IDevice InterfaceSubmodule
        /// </summary>
        public IConfigBase InterfaceSubmodule
        {
            get
            {
                return m_InterfaceSubmodule;
            }
        }

        public PnIDeviceModel IDeviceModel
        {
            get
            {
                return m_IDeviceModel;
            }
        }

        /// <summary>
        /// Submodule position number
        /// </summary>
        public int PositionNumber
        {
            get
            {
                return m_virtualSubmodulePosition;
            }
        }

        /// <summary>
        /// Details node suffix
        /// </summary>
        public int DetailsNodeIdSuffix
        {
            get
            {
                return m_DetailsNodeIdSuffix;
            }
        }

        /// <summary>
        /// UseSubslot
        /// </summary>
        public bool UseSubslot
        {
            get
            {
                // Only the two listed I-device models use subslots; the flag is passed to the
                // command that picks the details dialog.
                return m_IDeviceModel == PnIDeviceModel.IDevice335 || m_IDeviceModel == PnIDeviceModel.IDevice340;
            }
        }

        /// <summary>
        /// Whether this object is read-only because of the environment (f.e. read-only project or i-device of child CPU).
        /// </summary>
        public bool IsEnvironmentalReadOnly { get; set; }

        /// <summary>
        /// Local station supports all subobjects that use the PipObLink pimloader
        /// </summary>
        private bool LocalSupportsPipObLink
        {
            get
            {
                // Computed once; if the local virtual I-device or its address object is missing,
                // the cached value stays false.
                if (!m_localSupportsPipObLink.HasValue)
                {
                    m_localSupportsPipObLink = false;
                    var localAddressObjectPC = IDeviceUtility.GetAddressObjectOfVirtualDevicePC(NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true), PositionNumber);
                    if (localAddressObjectPC != null)
                    {
                        m_localSupportsPipObLink = AddressUtility.SupportsPipObLink(localAddressObjectPC);
                    }
                }
                return (bool)m_localSupportsPipObLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether logic for unitword.
        /// </summary>
        private bool UnitWordShouldUse
        {
            get
            {
                // Not cached, so it is evaluated on each CreateSlotXML call with the current core
                // object and position.
                return IDeviceUtility.CheckWordUnitShouldUse(m_InterfaceSubmodule.CoreObject, PositionNumber);
            }
        }

        /// <summary>
        /// Remote station supports all subobjects that use the PipObLink pimloader
        /// </summary>
        private bool RemoteSupportsPipObLink
        {
            get
            {
                //We could not use the cache method as ISCD will changed when checking the checkbox of shared for ISCD.
                //Details assigned view will also be refreshed when enable/disable shared.
                if (SharedIDeviceService.IsSharedIDeviceCapable(InterfaceSubmodule.CoreObject))
                {
                    return GetRemoteSupportsPipObLink();
                }
                // For interface submodules that are not shared-capable, the first result, false
                // included, is kept for later reads.
                if (!m_remoteSupportsPipObLink.HasValue)
                {
                    m_remoteSupportsPipObLink = GetRemoteSupportsPipObLink();
                }
                return (bool)m_remoteSupportsPipObLink;
            }
        }

        /// <summary>
        /// Returns false when there is no remote virtual I-device or no address object at
        /// PositionNumber; otherwise it asks AddressUtility about that address object.
        /// </summary>
        private bool GetRemoteSupportsPipObLink()
        {
            var remoteSupports = false;
            var remoteAddressObjectPC = IDeviceUtility.GetAddressObjectOfVirtualDevicePC(NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false), PositionNumber);
            if (remoteAddressObjectPC != null)
            {
                remoteSupports = AddressUtility.SupportsPipObLink(remoteAddressObjectPC);
            }
            return remoteSupports;
        }

        /// <summary>
        /// Read on every access; when it is false, CreateSlotXML removes the PROFIEnergy control
        /// unit from the template.
        /// </summary>
        private bool PROFIEnergySupported
        {
            get
            {
                return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(HwcnBasicsConstants.PnIoIDevicePROFIEnergySupported, new AttributeAccessCode(), false);
            }
        }

        private bool? IsIsochronSupported
        {
            // The `??` assignment stores the attribute result, but a null result leaves the cache
            // null and the query runs again on the next read. Controllers are added only for true
            // (GetValueOrDefault), while the isochron control unit is removed from the XML only
            // for an explicit false.
            get => m_IsIsochronSupported ??
                   (m_IsIsochronSupported = Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.IsIsochronSupported(m_InterfaceSubmodule));
        }
        /// <summary>
        /// Adapter of the real remote partner controller; it is subscribed to only for
        /// shared-capable interface submodules and unsubscribed in Dispose.
        /// </summary>
        private IPropertyAdapter m_RemotePartnerPropertyAdapter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pnVirtualDeviceDialogController"></param>
        /// <param name="configObject">InterfaceSubmodule</param>
        /// <param name="positionNumber"></param>
        /// <param name="pvcWrapper"></param>
        /// <param name="iDeviceAddressMapController"></param>
        /// <param name="IDeviceModel"></param>
        internal DetailsController(PnVirtualDeviceDialogController pnVirtualDeviceDialogController, IConfigBase configObject, int positionNumber, IPropertyViewControlWrapper pvcWrapper, IDeviceAddressMapController iDeviceAddressMapController, PnIDeviceModel IDeviceModel)
            : this(pnVirtualDeviceDialogController, configObject, positionNumber, positionNumber, pvcWrapper, iDeviceAddressMapController, IDeviceModel)
        { }

        /// <summary>
        /// Throws ArgumentNullException when configObject or the dialog controller is null. The
        /// shorter overload passes the position as the suffix too, e.g. position 2 gives page
        /// "DetailsNode2".
        /// </summary>
        internal DetailsController(PnVirtualDeviceDialogController pnVirtualDeviceDialogController, IConfigBase configObject, int positionNumber, int detailsNodeIdSuffix, IPropertyViewControlWrapper pvcWrapper, IDeviceAddressMapController iDeviceAddressMapController, PnIDeviceModel IDeviceModel)
        {
            m_InterfaceSubmodule = configObject ?? throw new ArgumentNullException(nameof(configObject));
            m_PvcWrapper = pvcWrapper;

            // Position and suffix must be set before anything reads PositionNumber or
            // DetailsNodeIdSuffix.
            SetSelectedDetailsPageData(positionNumber, detailsNodeIdSuffix);

            m_IDeviceModel = IDeviceModel;
            m_IDeviceAddressMapController = iDeviceAddressMapController;
            // The facade is cast to IDlc to reach the working context; a facade of another type
            // makes the cast throw.
            m_IQCurrentMnemonicString = new IQCurrentMnemonicString(((IDlc)m_InterfaceSubmodule.HwcnBasicsFacade).WorkingContext);
            m_PnVirtualDeviceDialogController = pnVirtualDeviceDialogController ?? throw new ArgumentNullException(nameof(pnVirtualDeviceDialogController));
        }

        /// <summary>
        /// Only stores the two values; property controllers, cached flags and XML already built are
        /// not updated by this call.
        /// </summary>
        public void SetSelectedDetailsPageData(int virtualSubmodulePosition, int detailsNodeIdSuffix)
        {
            m_virtualSubmodulePosition = virtualSubmodulePosition;
            m_DetailsNodeIdSuffix = detailsNodeIdSuffix;
        }

        /// <summary>
        /// Fills Property Container
        /// </summary>
        /// <param name="propertyContainer"></param>
        internal void FillPropertyContainer(IConfigPropertyContainer propertyContainer, out string detailString)
        {
            // Must run first: it may set the skip list and the client controller that all later
            // adds depend on. detailString gets the dialog name for CreateSlotXML,
            // "IDeviceGridDetails" by default, or null when neither virtual I-device has a
            // submodule at PositionNumber.
            detailString = FillPropertyContainerNameTypeClient(propertyContainer);
            // With a remote submodule both partner rows are real controllers, remote first;
            // otherwise the local partner is added and the remote partner row is either a real
            // controller (shared-capable) or a dummy.
            if (HasRemote)
            {
                AddRemotePartnerPropertyController(propertyContainer);
                AddPropertyController(propertyContainer, new IDevicePartnerController("Local", "Forward", this), false);
            }
            else
            {
                AddPropertyController(propertyContainer, new IDevicePartnerController("Local", "Forward", this), true);
                AddRemotePartnerPropertyController(propertyContainer, false);
            }

            AddPropertyController(propertyContainer, new IDeviceCommentController("Forward", this), true);

            // The forward direction is always filled; the reverse direction only when both forward
            // and reverse address objects exist.
            FillPropertyContainerForForwardOrReverse(propertyContainer, "Forward");

            if (HasReverse)
            {
                FillPropertyContainerForForwardOrReverse(propertyContainer, "Reverse");
            }

            AddPropertyController(propertyContainer, new IDeviceBidirectionalAddressMappingController(this), true);
            AddPropertyController(propertyContainer, new IDevicePROFIEnergyController(this), true);

            // The isochron controller is added only for a true flag and when a virtual submodule
            // is found, the remote I-device being tried before the local one.
            if (IsIsochronSupported.GetValueOrDefault())
            {

                var virtualPnDevice = GetVirtualPnDevice(InterfaceSubmodule);
                var virtualSubModule = GetVirtualSubModule(virtualPnDevice);
                if (virtualSubModule != null)
                {
                    // This overload goes through the client controller path, so the skip list is
                    // not applied to it.
                    AddPropertyController(propertyContainer, new IsochronModeDetailsController(virtualSubModule, this));
                }
            }
        }

        public XmlNode CreateSlotXML(string msRel, string dialogDetails)
        {
            // Loads the template named dialogDetails, normally the detailString returned by
            // FillPropertyContainer.
            var templateXml = InterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService.GetDialog(dialogDetails);
            // Renames the page to "DetailsNode" plus the suffix; the final query at the end of
            // this method looks for exactly that name, so this step has to come first.
            SetHeaderName(templateXml, msRel);

            // Switches the length unit text to words when the I-device utility says word units
            // apply at this position.
            if (UnitWordShouldUse)
            {
                ChangeUnitText(templateXml);
            }

            // Each side keeps either the plain process image control or the PipOb picker controls,
            // never both. A side with PipObLink support loses its process image control and its
            // placeholder.
            if (LocalSupportsPipObLink)
            {
                DeleteControlNode(templateXml, "LocalProcessImageForward");
                DeleteControlNode(templateXml, "LocalPipObPickerUserControlObTagUIPlaceholder");
            }
            else
            {
                DeleteControlNode(templateXml, "LocalPipObPickerUserControlObTagUIForward");
                DeleteControlNode(templateXml, "LocalPipObPickerUserControlProcessImagePartTagUIForward");
            }

            if (RemoteSupportsPipObLink)
            {
                DeleteControlNode(templateXml, "RemoteProcessImageForward");
                DeleteControlNode(templateXml, "RemotePipObPickerUserControlObTagUIPlaceholder");
            }
            else
            {
                DeleteControlNode(templateXml, "RemotePipObPickerUserControlObTagUIForward");
                DeleteControlNode(templateXml, "RemotePipObPickerUserControlProcessImagePartTagUIForward");
            }

            // Only an explicit false removes the isochron unit; an unknown (null) result keeps it.
            if (IsIsochronSupported == false)
            {
                DeleteControlUnitNode(templateXml, "IsochronModeControlUnit");
            }

            // The OB block control unit stays as long as at least one side supports PipObLink.
            if (!LocalSupportsPipObLink && !RemoteSupportsPipObLink)
            {
                DeleteControlUnitNode(templateXml, "ObBlockControlUnit");
            }


            // The reverse section is cloned after the PipObLink pruning above, so the clone
            // carries the same choice of picker or process image controls.
            if (HasReverse)
            {
                var detailsNodeDummy = templateXml.SelectSingleNode(string.Format("//Section[@name = '{0}']", "DetailsNodeDummy"));
                if (detailsNodeDummy != null)
                {
                    var reverseSection = detailsNodeDummy.SelectSingleNode(string.Format("//Section[@name = '{0}']", s_DetailsNodeCatForward));
                    if (reverseSection != null)
                    {
                        var detailReverseNode = CreateDetailsReverseNode(reverseSection);
                        if (detailReverseNode != null)
                        {
                            // Appended before the suffix loop below, so the reverse controls
                            // receive the suffix as well.
                            detailsNodeDummy.AppendChild(detailReverseNode);
                        }
                    }
                }
            }

            var access = new AttributeAccessCode();
            // Applies when mixed virtual submodules are not supported and the interface submodule
            // is not a system HMI.
            if (InterfaceSubmodule != null
                && !InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(HwcnBasicsConstants.PnVirtualMixSubmodulesSupported, access)
                && !Subtype.IsSystemHMI(InterfaceSubmodule))
            {
                var bidirectionalAddressMappingNode = templateXml.SelectSingleNode("//Control[@controlId = 'BidirectionalAddressMapping']");
                if (bidirectionalAddressMappingNode != null)
                {
                    // RemoveAll clears every child and attribute of the control's parent, not just
                    // the bidirectional mapping control.
                    bidirectionalAddressMappingNode.ParentNode?.RemoveAll();
                }
            }

            if (!PROFIEnergySupported)
            {
                var detailsSection = templateXml.SelectSingleNode(string.Format("//Section[@name = '{0}']", "DetailsNodeDummy"))?.SelectSingleNode(
                    string.Format("//Section[@name = '{0}']", s_DetailsNodeCatForward));
                // If either section query returns null, DeleteControlUnitNode receives null and
                // does nothing.
                DeleteControlUnitNode(detailsSection, "PROFIEnergyControlUnit");
            }

            var submodule = DomainObjectFactorySID.FromInterfaceSubmodule(InterfaceSubmodule);
            // Text boxes become combo boxes only when the submodule is both shared-I-device
            // capable and hosting the I-device.
            if (submodule != null && submodule.IsSharedIDeviceCapable && submodule.IsHostingIDevice)
            {
                SharedIDeviceUiHelper.ChangeTextBoxToComboBoxInXml(templateXml);
            }

            // The client edits the template after the built-in pruning and before suffixing, so it
            // sees the unsuffixed control ids.
            m_ClientDetailsController?.EditSlotXML(templateXml);

            // Every Control element in the template gets the suffix on its controlId and on its
            // Tag property.
            using (var nodes = templateXml?.SelectNodes(".//Control"))
            {
                if (nodes != null)
                {
                    foreach (XmlNode n in nodes)
                    {
                        SetSubNodes(n);
                    }
                }
            }


            // Returns the renamed page, or null if the template had no page that SetHeaderName
            // could rename.
            return templateXml.SelectSingleNode(
                string.Format(
                    "//Page[@name = '{0}{1}']",
                    "DetailsNode",
                    DetailsNodeIdSuffix));
        }

        private void ChangeUnitText(XmlNode templateXml)
        {
            // Walks section, length control unit, forward length control and its UnitText
            // property; a null at any step leaves the template unchanged.
            var changeMSPIPDAWord =
                templateXml?.SelectSingleNode(string.Format("//Section[@name = '{0}']", "DetailsNodeDummy"))
                    ?.SelectSingleNode(string.Format("//ControlUnit[@name = '{0}']", "LengthControlUnit"))
                    ?.SelectSingleNode(string.Format("//Control[@controlId = '{0}']", "LengthForward"))
                    ?.SelectSingleNode("Properties[@name = 'UnitText']");

            if (changeMSPIPDAWord != null && changeMSPIPDAWord.Attributes["value"] != null)
            {
                // The value is a resource key string, not display text.
                changeMSPIPDAWord.Attributes["value"].Value = "Resource.TransferAreaWord";
            }
        }

        /// <summary>
        /// With suffix 3, controlId "LengthForward" becomes "LengthForward3"; only the direct
        /// children of the control are passed on for Tag handling.
        /// </summary>
        private void SetSubNodes(XmlNode node)
        {
            var controlId = node.Attributes?["controlId"];
            if (controlId != null)
            {
                controlId.InnerText = string.Format("{0}{1}", controlId.InnerText, DetailsNodeIdSuffix);
            }
            using (XmlNodeList children = node.ChildNodes)
            {
                foreach (XmlNode subNode in children)
                {
                    SetPropertyNode(subNode);
                }
            }
        }

        /// <summary>
        /// Only a Properties child whose name is "Tag" is changed, e.g. value "Length" with suffix
        /// 3 becomes "Length3"; any other node returns early.
        /// </summary>
        private void SetPropertyNode(XmlNode propertyNode)
        {
            if (propertyNode.Name != "Properties")
            {
                return;
            }

            var nameAttribute = propertyNode.Attributes?["name"]?.InnerText;
            if (nameAttribute != "Tag")
            {
                return;
            }

            var valueAttribute = propertyNode.Attributes["value"];
            if (valueAttribute != null)
            {
                valueAttribute.InnerText = string.Format("{0}{1}", valueAttribute.InnerText, DetailsNodeIdSuffix);
            }
        }

        /// <summary>
        /// Creates an XML details node for module access point reverse configuration.
        /// </summary>
        /// <param name="reverseSection">The XML details node definition section for module access point forward configuration.</param>
        /// <returns>The XML node for module access point reverse configuration.</returns>
        private XmlNode CreateDetailsReverseNode(XmlNode reverseSection)
        {
            // A null section yields null, and CreateSlotXML then appends nothing.
            if (reverseSection == null)
            {
                return null;
            }

            // A deep clone, so the forward section in the template keeps its own controls and
            // names.
            var detailReverseNode = reverseSection.CloneNode(true);

            // Renaming runs before pruning; none of the control unit names in the removal list
            // contain "Forward", so the rename does not affect their matching.
            ModifyReverseSectionClone(detailReverseNode);

            DeleteControlUnitNodes(detailReverseNode, s_UnnecessaryControlsInReverseNode);

            return detailReverseNode;
        }

        /// <summary>
        /// Modifies the header text in the details grid, in order to add the suffix 'Reverse' to the names.
        /// </summary>
        /// <param name="reverseSectionClone">The XML node 'Details node' cloned from the forward mode.</param>
        private void ModifyReverseSectionClone(XmlNode reverseSectionClone)
        {
            if (reverseSectionClone == null)
            {
                return;
            }

            // Replaces every "Forward" in the inner markup, including control ids, Tag values and
            // resource keys, e.g. "LengthForward" becomes "LengthReverse". The element's own
            // attributes are not part of InnerXml and are handled below.
            reverseSectionClone.InnerXml = reverseSectionClone.InnerXml.Replace("Forward", "Reverse");

            if (reverseSectionClone.Attributes == null)
            {
                return;
            }

            if (reverseSectionClone.Attributes["name"] != null)
            {
                // The section name changes from "DetailsNodeCatForward" to
                // "DetailsNodeCatReverse".
                reverseSectionClone.Attributes["name"].Value = reverseSectionClone.Attributes["name"].Value.Replace("Forward", "Reverse");
            }

            if (reverseSectionClone.Attributes["text"] != null)
            {
                // The reverse section is left without header text.
                reverseSectionClone.Attributes["text"].Value = string.Empty;
            }
        }

        /// <summary>
        /// Deletes the XML control units for provided names, in section 'Details node', in order to not show the unnecessary fields (like Global text or process image).
        /// </summary>
        /// <param name="xmlNode">The XML node Details node from an XML template.</param>
        /// <param name="nodeNames">The list of Control units is NOT required for a dynamic AM in the DetailsNodeCatReverse section</param>
        private void DeleteControlUnitNodes(XmlNode xmlNode, List<string> nodeNames)
        {
            // A null node or list removes nothing.
            if (xmlNode == null || nodeNames == null)
            {
                return;
            }

            // Each name is removed through the single-name method, one matching control unit per
            // call.
            foreach (var nodeName in nodeNames)
            {
                DeleteControlUnitNode(xmlNode, nodeName);
            }
        }


        /// <summary>
        /// Deletes the XML control unit for provided name, in section 'Details node', in order to not show the unnecessary fields (like Global text or process image).
        /// </summary>
        /// <param name="xmlNode">The XML node Details node from an XML template.</param>
        /// <param name="nodeName">The name of the control unit to be deleted.</param>
        private void DeleteControlUnitNode(XmlNode xmlNode, string nodeName)
        {
            // Removes only the first ControlUnit the query returns for that name; a name with no
            // match is ignored.
            var childNode = xmlNode?.SelectSingleNode(string.Format("//ControlUnit[@name = '{0}']", nodeName));
            if (childNode != null)
            {
                childNode.ParentNode?.RemoveChild(childNode);
            }
        }

        private void DeleteControlNode(XmlNode xmlNode, string nodeName)
        {
            // Removes only the first Control whose controlId matches; a missing control is
            // ignored.
            var deletedNode = xmlNode.SelectSingleNode(string.Format("//Control[@controlId = '{0}']", nodeName));
            if (deletedNode != null)
            {
                deletedNode.ParentNode?.RemoveChild(deletedNode);
            }
        }

        /// <summary>
        /// CallBack of Edit Length control click event
        /// </summary>
        /// <param name="control">IOSelectControl</param>
        public void ClientCallBack1(Control control)
        {
            // Without a client controller the callback has no effect.
            if (m_ClientDetailsController != null)
            {
                m_ClientDetailsController.ClientCallBack1(control);
            }
        }

        public void PipObPickerUserControlCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            // The control name is split into three parts: side, direction and attribute. For
            // example "LocalPipObPickerUserControlProcessImagePartTagUIForward" gives Local,
            // Forward and ProcessImagePartTagUI.
            var attributeName = string.Empty;
            var prefix = string.Empty;
            var suffix = string.Empty;
            // "Remote" is tested before "Local", so a name containing both is treated as remote.
            if (control.Name.Contains("Remote"))
            {
                prefix = "Remote";
            }
            else if (control.Name.Contains("Local"))
            {
                prefix = "Local";
            }

            // "Forward" wins over "Reverse" when a name contains both.
            if (control.Name.Contains("Forward"))
            {
                suffix = "Forward";
            }
            else if (control.Name.Contains("Reverse"))
            {
                suffix = "Reverse";
            }

            // "ObTagUI" is tested before "ProcessImagePartTagUI".
            if (control.Name.Contains("ObTagUI"))
            {
                attributeName = "ObTagUI";
            }
            else if (control.Name.Contains("ProcessImagePartTagUI"))
            {
                attributeName = "ProcessImagePartTagUI";
            }

            // All three parts must be found; a placeholder name such as
            // "LocalPipObPickerUserControlObTagUIPlaceholder" has no direction and is ignored.
            if (!attributeName.IsNullOrEmpty() && !prefix.IsNullOrEmpty() && !suffix.IsNullOrEmpty())
            {
                AddPipObPickerUserControl(control, attributeName, prefix, suffix);
            }
        }

        /// <summary>
        /// Updating all controls
        /// </summary>
        public void UpdateAllControls()
        {
            ((IPropertyViewUpdate)m_PvcWrapper).UpdatePropertyView();
        }

        /// <summary>
        /// Updating refreshable controls
        /// </summary>
        public void UpdateRefreshableControls()
        {
            // The list is null after Dispose, in which case nothing is refreshed.
            if (m_ControlsShouldBeRefreshed != null)
            {
                foreach (var details in m_ControlsShouldBeRefreshed)
                {
                    details.Refresh();
                }
            }
        }

        /// <summary>
        /// Return AddressObject by Adapter.PropertyName
        /// </summary>
        /// <param name="adapterName">adapterName</param>
        /// <returns>IList of Address(es) corresponding to the given Propertyname</returns>
        public IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(string adapterName)
        {
            // A null or empty adapter name yields an empty list rather than null.
            if (string.IsNullOrEmpty(adapterName))
            {
                return new List<IPropertyContainer>();
            }

            var virtualSubModules = new List<IConfigBase>();
            var localDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true);
            var remoteDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false);

            // A name containing "Local" selects only the local submodule when a local I-device
            // exists, and "Remote" likewise selects only the remote one. Any other case collects
            // both. So "LocalX" with no local I-device falls through and collects the remote
            // submodule if present.
            if (adapterName.Contains("Local") && localDevice != null)
            {
                // GetVirtualSubmodule may return null here; such entries are skipped by
                // GetAddressObjectsByPropertyAdapterNameSuffixPC.
                virtualSubModules.Add((IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(localDevice, PositionNumber));
            }
            else if (adapterName.Contains("Remote") && remoteDevice != null)
            {
                virtualSubModules.Add((IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(remoteDevice, PositionNumber));
            }
            else
            {
                if (localDevice != null)
                {
                    virtualSubModules.Add((IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(localDevice, PositionNumber));
                }
                if (remoteDevice != null)
                {
                    virtualSubModules.Add((IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(remoteDevice, PositionNumber));
                }
            }

            // The adapter name's Forward/Reverse part then decides which IO type of address
            // objects is returned.
            return GetAddressObjectsByPropertyAdapterNameSuffixPC(virtualSubModules, adapterName);
        }

        /// <summary>
        /// Get IOType from first add address config object
        /// </summary>
        /// <param name="subModule">subModule</param>
        /// <returns>IOType</returns>
        private static IoType GetForwardIoType(IConfigBase subModule)
        {
            var access = new AttributeAccessCode();
            // The forward IO type is a stored attribute read as int; the reverse IO type is
            // derived by inverting it.
            return (IoType)subModule.AttributeAccess.GetAnyAttribute<int>(HwcnBasicsConstants.PnVirtualSubmoduleGuiForwardIoTypeStorage, access);
        }

        public IConfigBase GetLocalSubmoduleByPositionnumber()
        {
            // Returns null when there is no local virtual I-device, and may also be null when it
            // has no submodule at PositionNumber.
            var localDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true);
            if (localDevice == null)
            {
                return null;
            }

            return (IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(localDevice, PositionNumber);
        }

        private void FillPropertyContainerForForwardOrReverse(IConfigPropertyContainer propertyContainer, string directionSuffix)
        {
            // Without a usable local submodule, the local fields are still added as disabled
            // dummies so the grid keeps its layout.
            if (HasLocal)
            {
                FillPropertyContainer(propertyContainer, "Local", directionSuffix, true);
            }
            else
            {
                FillPropertyContainer(propertyContainer, "Local", directionSuffix, true, true);
            }

            // The remote side gets real controllers only when it exists and its shared access is
            // not disabled; otherwise it gets dummies.
            if (HasRemote && !IsRemotePartDisabled)
            {
                FillPropertyContainer(propertyContainer, "Remote", directionSuffix, false);
            }
            else
            {
                FillPropertyContainer(propertyContainer, "Remote", directionSuffix, false, true);
            }

            // One length controller per direction, added under the local flag.
            AddPropertyController(propertyContainer, new IDeviceLengthController(directionSuffix, this, this.IDeviceAddressMapController.AddressMapController), true);
        }

        /// <summary>
        /// Auto-generates the missing Details grid fields, depending on the CommunicationType integrity.Name
        /// </summary>
        /// <param name="container">Config property container</param>
        private string FillPropertyContainerNameTypeClient(IConfigPropertyContainer container)
        {
            // Default communication data for IOSystemDataObject; it is kept unless an ACF I-device
            // is found below.
            var communicationType = AddressMappingUtility.GetCommunicationClientData(
                m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements,
                (int)PnVirtualAddressCommunicationType.IOSystemDataObject);

            // Default dialog name used whenever no other name is supplied.
            var xmlDetailsNode = "IDeviceGridDetails";
            var parentVirtualDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, true);
            var childVirtualDevice = NavigationUtilities.GetVirtualIDevice(InterfaceSubmodule, false);
            IConfigObject localSubmodule = null;
            IConfigObject remoteSubmodule = null;

            if (parentVirtualDevice != null)
            {
                localSubmodule = VirtualObjectsUtility.GetVirtualSubmodule(parentVirtualDevice, PositionNumber);
            }

            if (childVirtualDevice != null)
            {
                remoteSubmodule = VirtualObjectsUtility.GetVirtualSubmodule(childVirtualDevice, PositionNumber);
            }

            //Logically it always has Local submodule so take remote as a supplement.
            var virtualSubmodule = (IConfigBase)(localSubmodule ?? remoteSubmodule);
            // With no virtual submodule at this position no controllers are added and the caller
            // receives a null dialog name.
            if (virtualSubmodule == null)
            {
                return null;
            }
            var vsmCore = virtualSubmodule.ConfigObject.CoreObject;

            // Added before this call updates the skip list, so on a first call it is never
            // filtered.
            AddPropertyController(container, new IDeviceNameController(this, vsmCore, m_IDeviceAddressMapController.AddressMapController));

            // The client lookup below runs only when the interface submodule has an ACF I-device.
            var currentAcfIDevice = IDeviceUtility.GetIAcfIDevice(InterfaceSubmodule);
            if (currentAcfIDevice != null)
            {
                // The submodule's own communication type replaces the default; if no matching type
                // element exists, communicationType becomes null and the client lookup is skipped.
                var adType = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(HwcnBasicsConstants.AMCommunicationType);
                communicationType = AddressMappingUtility.GetCommunicationClientData(
                    m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements,
                    adType);

                if (communicationType != null)
                {
                    IDeviceDetalisControllerClient clientDetailsController;
                    // On failure the default dialog name is used; on success an empty name also
                    // falls back to the default.
                    if (!IDeviceUtility.FireGetAMMetaInfoDetailsDialogNameCommand(
                        currentAcfIDevice, virtualSubmodule, InterfaceSubmodule, UseSubslot, PositionNumber,
                        this, adType, out xmlDetailsNode, out clientDetailsController, out m_NotUsedBaseAMProperties))
                    {
                        xmlDetailsNode = "IDeviceGridDetails";
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(xmlDetailsNode))
                        {
                            xmlDetailsNode = "IDeviceGridDetails";
                        }

                        // A client controller is kept only for non-IO communication types;
                        // otherwise any client stored by an earlier call stays in place.
                        if (clientDetailsController != null && adType != (int)PnVirtualAddressCommunicationType.IO)
                        {
                            m_ClientDetailsController = clientDetailsController;
                        }

                        if (m_ClientDetailsController != null)
                        {
                            // Adds the client's own adapters directly, without the skip-list
                            // filtering.
                            m_ClientDetailsController.AddPropertyAdapters(container);
                        }
                    }

                    // Runs after the command has set the skip list, so the isochron entry is added
                    // to it rather than being overwritten.
                    SetIgnorablePropertyBasedOnIsochronMode();
                }
            }

            var addressMapItemUtils = new AddressMapItemUtils(m_InterfaceSubmodule);

            // The type controller always gets the communication data, which may be the default, a
            // looked-up value or null.
            AddPropertyController(container, new IDeviceTypeController(this, m_IDeviceAddressMapController, addressMapItemUtils, virtualSubmodule, communicationType, currentAcfIDevice, m_IDeviceModel));

            return xmlDetailsNode;
        }

        private void SetIgnorablePropertyBasedOnIsochronMode()
        {
            // When isochronous mode is supported, the bidirectional address mapping controller is
            // left out of the container, since its key is now in the skip list.
            if (IsIsochronSupported.GetValueOrDefault())
            {
                m_NotUsedBaseAMProperties = m_NotUsedBaseAMProperties ?? new List<string>();
                m_NotUsedBaseAMProperties.Add("BidirectionalAddressMapping");
            }
        }

        private void FillPropertyContainer(IConfigPropertyContainer container, string prefix, string suffix, bool localOrRemote, bool fillDummy = false)
        {
            // Dummies fill the address, IO type, virtual slot and process image fields, all not
            // read-only and not enabled. For example prefix "Remote" and suffix "Reverse" gives
            // four disabled remote reverse entries.
            if (fillDummy)
            {
                AddDummyPropertyController(container, prefix, suffix, this, "Address", typeof(string), false, false, localOrRemote);
                AddDummyPropertyController(container, prefix, suffix, this, "IoType", typeof(MultiLanguageString), false, false, localOrRemote);
                AddDummyPropertyController(container, prefix, suffix, this, "VirtualSlot", typeof(string), false, false, localOrRemote);
                AddDummyPropertyController(container, prefix, suffix, this, "ProcessImage", typeof(MultiLanguageString), false, false, localOrRemote);
                return;
            }

            // A new controller per call, so refreshing works on controllers of the most recent
            // fill.
            var addressControler = new IDeviceAddressController(prefix, suffix, this, this.IDeviceAddressMapController.AddressMapController);
            // Only the remote forward address of a CNDeviceUnit-typed submodule is registered for
            // refreshing.
            if (!localOrRemote && suffix.Equals("Forward") && IsFProxyCDTypedVirtualSubmodule &&
                !m_ControlsShouldBeRefreshed.Contains(addressControler))
            {
                m_ControlsShouldBeRefreshed.Add(addressControler);
            }

            AddPropertyController(container, addressControler, localOrRemote);
            AddPropertyController(container, new IDeviceIOTypeController(prefix, suffix, this, m_IQCurrentMnemonicString), localOrRemote);

            var processImageController = new IDeviceProcessImageController(prefix, suffix, this, this.IDeviceAddressMapController.AddressMapController);
            // Every real process image controller is registered for refreshing, regardless of side
            // or direction.
            m_ControlsShouldBeRefreshed.Add(processImageController);
            AddPropertyController(container, processImageController, localOrRemote);

            AddPropertyController(container, new IDeviceVirtualSubSlotController(prefix, suffix, this), localOrRemote);
        }

        /// <summary>
        /// Creates and fills PropertyContainer with dummy property
        /// </summary>
        /// <param name="container">property container</param>
        /// <param name="prefix">prefix</param>
        /// <param name="suffix">suffix</param>
        /// <param name="detailsController">details controller</param>
        /// <param name="addressKey">address key</param>
        /// <param name="valueType">value type</param>
        /// <param name="isReadOnly">is readonly flag</param>
        /// <param name="isEnabled">is enabled flag</param>
        /// <param name="localOrRemote">local or remote flag</param>
        private void AddDummyPropertyController(IConfigPropertyContainer container, string prefix, string suffix, IDetailsControllerBase detailsController, string addressKey, Type valueType, bool isReadOnly, bool isEnabled, bool localOrRemote)
        {
            // The dummy is added through the same filtered path, so skip-list keys also hide dummy
            // fields.
            var dummyController = new IDeviceDummyController(prefix, suffix, detailsController, addressKey, valueType, isReadOnly, isEnabled);
            AddPropertyController(container, dummyController, localOrRemote);
        }

        /// <summary>
        /// Get Virtual IDeivce object from interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        private IConfigBase GetVirtualPnDevice(IConfigBase interfaceSubmodule)
        {
            // The remote virtual I-device is preferred and the local one is the fallback; null
            // when neither exists.
            var virtualPnDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false) ??
                                    NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            return virtualPnDevice;
        }

        /// <summary>
        /// Get Virtual Submodule for IoSubSystem
        /// </summary>
        /// <param name="virtualPnDevice"></param>
        /// <returns></returns>
        private IConfigBase GetVirtualSubModule(IConfigBase virtualPnDevice)
        {
            // Null when the device is null or has no submodule at PositionNumber.
            IConfigBase virtualSubModule = null;

            if (virtualPnDevice != null)
            {
                virtualSubModule = (IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(virtualPnDevice, PositionNumber);
            }

            return virtualSubModule;
        }

        private void AddPropertyController(
            IConfigPropertyContainer propertyContainer,
            IDeviceDetalisControllerClient controller)
        {
            // The client controller adds its own adapters; the skip list is not consulted for it.
            controller.AddPropertyAdapters(propertyContainer);
        }

        private void AddPropertyController(
            IConfigPropertyContainer container,
            DetailsPropertyControllerBase propertyController,
            bool localOrRemote)
        {
            // A controller is skipped if the list has either its side-prefixed key or its bare
            // key. For example key "Address" with the local flag is skipped for "LocalAddress" or
            // "Address".
            if (m_NotUsedBaseAMProperties != null)
            {
                if (m_NotUsedBaseAMProperties.Contains(
                    string.Format("{0}{1}", localOrRemote ? "Local" : "Remote", propertyController.Key)) ||
                    m_NotUsedBaseAMProperties.Contains(propertyController.Key))
                {
                    return;
                }
            }

            container.TryAddPropertyAdapter(propertyController.Name, propertyController.PropertyAdapter);
        }

        private void AddPropertyController(
            IConfigPropertyContainer container,
            DetailsPropertyControllerBase propertyController)
        {
            // Only the bare key is checked here; a side-prefixed entry does not hide this
            // controller.
            if (m_NotUsedBaseAMProperties != null &&
                m_NotUsedBaseAMProperties.Contains(propertyController.Key))
            {
                return;
            }

            container.TryAddPropertyAdapter(propertyController.Name, propertyController.PropertyAdapter);
        }

        /// <summary>
        /// Changes name of details node
        /// </summary>
        /// <param name="templateXml">The xml dialog</param>
        /// <param name="cdRel">CdRel name</param>
        private void SetHeaderName(XmlNode templateXml, string cdRel)
        {
            // Targets the unrenamed template page, so it finds the page only before its name gets
            // the suffix.
            var detailsNode = templateXml.SelectSingleNode(
                string.Format("//Page[@name = '{0}']", "DetailsNode"));

            if (detailsNode?.Attributes != null)
            {
                // Both the text and name attributes are expected on the page; the header shows the
                // given relation name.
                detailsNode.Attributes["text"].Value = cdRel;
                detailsNode.Attributes["name"].Value = string.Format("{0}{1}", "DetailsNode", DetailsNodeIdSuffix);
            }
        }

        /// <summary>
        /// Return AddressObject or null dependent on suffix
        /// </summary>
        /// <param name="virtualSubModules">virtualSubModules</param>
        /// <param name="adapterName">adapterName</param>
        /// <returns>IList of Address(es) corresponding to the given Forward/Reverse suffix</returns>
        private static List<IPropertyContainer> GetAddressObjectsByPropertyAdapterNameSuffixPC(IEnumerable<IConfigBase> virtualSubModules, string adapterName)
        {
            // Each non-null submodule contributes its address objects to one combined list; an
            // empty input gives an empty list.
            var addressObjectsPC = new List<IPropertyContainer>();

            foreach (var virtualSubModule in virtualSubModules)
            {
                if (virtualSubModule != null)
                {
                    var forwardIoType = GetForwardIoType(virtualSubModule);
                    if (adapterName.Contains("Forward"))
                    {
                        // Names containing "Forward" use the stored forward IO type as is.
                        addressObjectsPC.AddRange(IDeviceUtility.GetAddressObjectsPC(virtualSubModule, (int)forwardIoType));
                    }
                    else if (adapterName.Contains("Reverse"))
                    {
                        // Names containing "Reverse" use the inverted forward IO type, so reverse
                        // addresses run opposite to the forward ones.
                        addressObjectsPC.AddRange(IDeviceUtility.GetAddressObjectsPC(virtualSubModule, (int)IDeviceUtility.InvertIOType(forwardIoType)));
                    }
                    else
                    {
                        // Names with neither direction query with IoType.Undefined.
                        addressObjectsPC.AddRange(IDeviceUtility.GetAddressObjectsPC(virtualSubModule, (int)IoType.Undefined));
                    }
                }
            }

            return addressObjectsPC;
        }

        /// <summary>
        /// Adds PipObPickerUserControl to pvc grid
        /// </summary>
        /// <param name="control">The pvc control</param>
        /// <param name="attributeName">The name of the attribute: "ObTagUI" or "ProcessImageTagUI"</param>
        /// <param name="prefix">The prefix (Local or Remote)</param>
        /// <param name="suffix">The suffix (Forward or Reverse)</param>
        private void AddPipObPickerUserControl(Control control, string attributeName, string prefix, string suffix)
        {
            // If the hosting control is not a CustomLayoutUserControl, the picker is created but
            // not added anywhere.
            var targetContainer = control as CustomLayoutUserControl;

            Automation.UI.Controls.UserControl newUserControl = null;

            // The picker comes from a factory found via the meta service's generic data; if the
            // entry or factory is missing, no picker is created and the method ends in the else
            // branch without adding anything.
            var factoryServiceNode = this.m_InterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService
                .GetGenericData("UserControls", "PipObPickerUserControl");

            if (factoryServiceNode != null)
            {
                var factoryServiceId = factoryServiceNode.GetValue("FactoryServiceId");
                var userControlFactory = this.m_InterfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager
                                             .Load(factoryServiceId) as IUserControlFactory;
                if (userControlFactory != null)
                {
                    newUserControl = (Automation.UI.Controls.UserControl)userControlFactory.CreateUserControl("PipObPickerUserControl");
                }
            }

            // The remote picker of a shared-capable submodule whose shared access is unknown or
            // outside the project is shown disabled.
            var conditionForControlToDisable = SharedIDeviceService.IsSharedIDeviceCapable(InterfaceSubmodule.CoreObject)
                && IsRemotePartDisabled
                && prefix.Contains("Remote");

            // The lookup name joins side, attribute and direction, e.g. "RemoteObTagUIForward"
            // returns the first forward address object of the remote submodule.
            var pimForm = GetAddressObjectsByPropertyAdapterNamePC(prefix + attributeName + suffix).FirstOrDefault();
            if (newUserControl != null && pimForm != null && !conditionForControlToDisable)
            {
                // Update the REL in the ad object for the general PipObPickerUserControl (forward / reverse would override the)
                var addresseeForm = (IConfigBase)pimForm.GetAddresseeConfigObject(true);
                // Any IO type other than Input is treated as "Output" when building the property
                // name.
                var addresseeIoType = pimForm.GetIoType() == Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.Input ? "Input" : "Output";
                // The adapter name joins IO type and attribute, e.g. "InputObTagUI".
                var adapterEngineeringXdd = addresseeForm.GetXddPropertyAdapter(addresseeIoType + attributeName);

                // The picker is initialised with a container holding only this one adapter.
                var pipObDeactivatedPropContainer = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ConfigPropertyContainer();
                pipObDeactivatedPropContainer.AddPropertyAdapter(adapterEngineeringXdd.PropertyName, adapterEngineeringXdd);

                var parameters = new NameObjectCollection();
                // The working context comes from the dialog controller's view context provider,
                // not from the interface submodule's facade.
                var workingContext = (IWorkingContext)PnVirtualDeviceDialogController.ViewContextProvider.GetService(
                    typeof(IWorkingContext));
                parameters.Add("WorkingContext", workingContext);
                parameters.Add("ConfigObject", addresseeForm);
                parameters.Add("SectionChangeNotification", m_PvcWrapper);
                parameters.Add("IoType", pimForm.GetIoType());
                // The read-only state is passed on before Initialize, so the picker knows it while
                // setting itself up.
                PropagateReadOnlyState(newUserControl);
                ((ICustomControlInitialize)newUserControl).Initialize(pipObDeactivatedPropContainer as IPropertyContainer, parameters);

                // Child controls are docked to fill the hosting cell.
                foreach (var childControl in newUserControl.Controls)
                {
                    ((System.Windows.Forms.Control)childControl).Dock = DockStyle.Fill;
                }
                targetContainer?.Controls.Add(newUserControl);
            }
            else
            {
                // Without a picker there is nothing to show; with one, it is added with every
                // child disabled.
                if (newUserControl == null) return;

                foreach (var childControl in newUserControl.Controls)
                {
                    ((System.Windows.Forms.Control)childControl).Dock = DockStyle.Fill;
                    ((System.Windows.Forms.Control)childControl).Enabled = false;
                }
                targetContainer?.Controls.Add(newUserControl);
            }
        }

        private void PropagateReadOnlyState(Automation.UI.Controls.UserControl pipObPicker)
        {
            // Pickers that do not implement the interface are left as they are.
            var propagator = pipObPicker as IEnvironmentalReadOnlyStatePropagator;
            if (propagator != null)
            {
                propagator.IsEnvironmentalReadOnly = this.IsEnvironmentalReadOnly;
            }
        }

        /// <summary>
        /// Fill the remote partner prop container.
        /// For shared IDevice, the remote partner is linked to the device. For older IDevice, the remote partner is read-only. To resolve this issue, the code use Dummy Controller to add the feature to the device.
        /// </summary>
        /// <param name="propertyContainer"></param>
        private void AddRemotePartnerPropertyController(IConfigPropertyContainer propertyContainer, bool hasRemote = true)
        {
            // A real remote partner controller is added when the submodule is shared-capable or a
            // remote submodule exists; otherwise a disabled dummy partner row is shown.
            if (SharedIDeviceService.IsSharedIDeviceCapable(InterfaceSubmodule.CoreObject) | hasRemote)
            {
                var iDeviceController = new IDevicePartnerController("Remote", "Forward", this);
                AddPropertyController(propertyContainer, iDeviceController, false);
                // The adapter is kept so RegisterForPropertyChanged can subscribe now and Dispose
                // can unsubscribe later.
                m_RemotePartnerPropertyAdapter = iDeviceController.PropertyAdapter;
                RegisterForPropertyChanged();
            }
            else
            {
                AddDummyPropertyController(propertyContainer, "Remote", "Forward", this, "Partner", typeof(string),
                    false, false, true);
            }
        }

        private void RegisterForPropertyChanged()
        {
            // Only shared-capable interface submodules listen for partner changes; for others the
            // stored adapter is never subscribed.
            if (!SharedIDeviceService.IsSharedIDeviceCapable(InterfaceSubmodule.CoreObject))
                return;

            if (m_RemotePartnerPropertyAdapter == null)
                return;

            // A partner change can alter the remote I-device behind the grid, so the handler below
            // redraws the whole property view.
            m_RemotePartnerPropertyAdapter.PropertyChanged += RemotePartnerPropertyAdapter_PropertyChanged;
        }

        void RemotePartnerPropertyAdapter_PropertyChanged(
            object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The interface submodule is read defensively here, and nothing happens unless it is
            // shared-capable.
            var coreObject = InterfaceSubmodule?.CoreObject;

            if (coreObject == null || !SharedIDeviceService.IsSharedIDeviceCapable(coreObject))
            {
                return;
            }

            // Without an IPropertyViewUpdate wrapper the cast in UpdateAllControls would fail, so
            // the update is skipped.
            if (!(m_PvcWrapper is IPropertyViewUpdate))
            {
                return;
            }

            UpdateAllControls();
        }

        private void UnregisterFromPropertyChanged()
        {
            // Uses the same conditions as the registration, so only an actual subscription is
            // removed.
            if (!SharedIDeviceService.IsSharedIDeviceCapable(InterfaceSubmodule.CoreObject))
                return;

            if (m_RemotePartnerPropertyAdapter == null)
                return;

            m_RemotePartnerPropertyAdapter.PropertyChanged -= RemotePartnerPropertyAdapter_PropertyChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {

                // The client controller is disposed along with this one.
                m_ClientDetailsController?.Dispose();
                // Must run before the adapter and interface submodule are cleared below, because
                // it reads both.
                UnregisterFromPropertyChanged();
                m_RemotePartnerPropertyAdapter = null;
                m_InterfaceSubmodule = null;
                m_PvcWrapper = null;
                m_IDeviceAddressMapController = null;
                m_PnVirtualDeviceDialogController = null;
                m_ControlsShouldBeRefreshed = null;
            }
        }
    }
}
