/*
 * Supplies the Type cell for one virtual submodule in an I-device's details view. The adapter is
 * built on first access from the address-map controller's possible type elements and the
 * submodule's current communication data, then cached. A user edit is mapped back to communication
 * data and handed to IDeviceUtility, and only a successful change updates the stored data and
 * refreshes every control.
 */
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// The type (kind of communication) of a transfer area in the details of an I-device, as in the row of the grid:
    /// a combo box of the types the user may project, changeable only when the virtual submodule allows it
    /// ("AMAllowTypeChange"); a type chosen by the user changes the type of the virtual submodule.
    /// </summary>
    internal class IDeviceTypeController : DetailsPropertyControllerBase
    {
        private readonly IDeviceAddressMapController m_AddressMapClient;
        private readonly IAddressMapItemUtils m_AddressMapItemUtils;
        private readonly IConfigBase m_VirtualSubmodule;
        private readonly IAcfIDevice m_AcfIDevice;
        private readonly PnIDeviceModel m_IDeviceModel;
        /// <summary>
        /// Not readonly: it starts as the submodule's current type and is replaced after each
        /// successful change, so the next change starts from the new type.
        /// </summary>
        private CommunicationClientData m_CommunicationClientData;
        private IPropertyAdapter m_PropertyAdapter;

        internal IDeviceTypeController(IDetailsControllerBase detailsController, IDeviceAddressMapController addressMapClient, IAddressMapItemUtils addressMapItemUtils,
            IConfigBase virtualSubmodule, CommunicationClientData communicationClientData, IAcfIDevice acfIDevice, PnIDeviceModel iDeviceModel)
            : base("Type", typeof(string), detailsController)
        {
            m_AddressMapClient = addressMapClient;
            m_AddressMapItemUtils = addressMapItemUtils;
            m_VirtualSubmodule = virtualSubmodule;
            m_CommunicationClientData = communicationClientData;
            m_AcfIDevice = acfIDevice;
            m_IDeviceModel = iDeviceModel;
        }

        /// <summary>Only the connector models address the virtual submodules by subslot.</summary>
        private bool UseSubslot => m_IDeviceModel == PnIDeviceModel.IDeviceConnector || m_IDeviceModel == PnIDeviceModel.IDeviceProxyConnector;

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                // The adapter is built and subscribed only once; later reads return the cached
                // instance.
                if (m_PropertyAdapter == null)
                {
                    var possibleTypeElements = AddressMappingUtility.GetListOfPossibleTypeElements(m_AddressMapClient.AddressMapController.PossibleTypeElements);
                    // The cell is editable only if the attribute is true (false when unset) and
                    // the current data exist and are user-projectable, so null data always gives a
                    // read-only cell.
                    bool allowTypeChange = m_VirtualSubmodule.AttributeAccess.GetAnyAttribute("AMAllowTypeChange", new AttributeAccessCode(), false)
                        && m_CommunicationClientData != null && m_CommunicationClientData.UserProjectable;
                    // Null data or a null type name is shown as an empty string.
                    string actualType = m_CommunicationClientData?.TypeName?.ToString() ?? string.Empty;
                    // A current type the user may not project is appended to the choices so that
                    // the read-only combo box can still display it.
                    if (m_CommunicationClientData != null && !m_CommunicationClientData.UserProjectable)
                    {
                        possibleTypeElements.Add(actualType);
                    }
                    m_PropertyAdapter = m_AddressMapItemUtils.CreateTypePropertyAdapter(Name, typeof(string), allowTypeChange, actualType, possibleTypeElements);
                    m_PropertyAdapter.PropertyChanged += TypeAdapterValueChanged;
                }
                return m_PropertyAdapter;
            }
        }

        private void TypeAdapterValueChanged(object sender, PropertyAdapterUpdateEventArgs args)
        {
            IPropertyAdapter adapter = sender as IPropertyAdapter;
            // Read-only adapters and changes not made by the user are ignored, so programmatic
            // value updates never change the submodule's type.
            if (adapter == null || adapter.ReadOnly || args.PropertyChangedReason != PropertyChangedReason.User)
            {
                return;
            }
            CommunicationClientData data = AddressMappingUtility.GetCommunicationClientData(m_AddressMapClient.AddressMapController.PossibleTypeElements, adapter.PropertyValue.ToString());
            // If IDeviceUtility reports failure, the stored data and the controls stay as they
            // were.
            if (IDeviceUtility.ChangeTypeOfVirtualSubmodule(m_CommunicationClientData, data, m_AcfIDevice, UseSubslot, DetailsController.PositionNumber, m_VirtualSubmodule.HwcnBasicsFacade))
            {
                m_CommunicationClientData = data;
                DetailsController.UpdateAllControls();
            }
        }
    }
}
