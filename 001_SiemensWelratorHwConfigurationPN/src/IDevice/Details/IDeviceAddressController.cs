/*
 * Exposes, as one editable property, the start address of the first address container that the
 * details controller returns for this controller's Name. The adapter is built lazily and cached.
 * Reads return that container's start address, or -1 when there is none. A write stores the value
 * as a string in the Xdd input adapter. For most communication types it then fires an
 * address-changed command, and it always refreshes dependent controls. DescriptionProvider
 * supplies the undo text for the change.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// Controller for the start address and the xdd-address of the profinet user data
    /// </summary>
    internal class IDeviceAddressController : AddressController
    {
        /// <summary>
        /// Supplies PossibleTypeElements, which SetHandler uses to build the communication-client
        /// data for the address-changed command.
        /// </summary>
        private IAddressMapController m_AddressMapController;
        /// <summary>
        /// Set only inside PropertyAdapterInternal; Refresh calls ReValidate on it directly, so the
        /// adapter must have been requested before Refresh runs.
        /// </summary>
        private ThinPropertyAdapter m_PropertyAdapter;

        /// <summary>
        /// Get the first address interface
        /// </summary>
        private IPropertyContainer FirstAddressInterface
        {
            get
            {
                var all = AddressInterfaces;
                // Null when there is no details controller or no containers, because
                // FirstOrDefault returns null on an empty list.
                return all?.FirstOrDefault();
            }
        }
        /// <summary>
        /// Get all address interface
        /// </summary>
        private IList<IPropertyContainer> AddressInterfaces
        {
            get
            {
                // Containers are looked up by this controller's Name, so every accessor here sees
                // the same list.
                return DetailsController?.GetAddressObjectsByPropertyAdapterNamePC(Name);
            }
        }        

        internal IDeviceAddressController(string prefix, string suffix, IDetailsControllerBase detailsController, IAddressMapController addressMapController)
            : base(prefix, suffix, detailsController)
        {
            m_AddressMapController = addressMapController;
        }
        

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                if (m_PropertyAdapter == null)
                {
                    ThinPropertyAdapter result = CreateThinPropertyAdapter(null);
                    result.SetHandler = new SetPropertyCallback(SetHandler);
                    result.GetHandler = new GetPropertyCallback(GetHandler);

                    // Incoming values pass through the base class address validation before
                    // SetHandler is reached.
                    result.PropertyValidationValidateValue = new ValidateValueCallback(SecondLevelValidationAddress);

                    IPropertyAdapter startAdddressAdapter = FirstAddressInterface?["StartAddress"];
                    // This can only turn a writable adapter into a read-only one. It is evaluated
                    // once, when the adapter is cached, so a later change of the StartAddress
                    // read-only state is not picked up.
                    if (result.ReadOnly == false && startAdddressAdapter != null && startAdddressAdapter.ReadOnly)
                    {
                        result.ReadOnly = true;
                    }

                    m_PropertyAdapter = result;
                }
                return m_PropertyAdapter;
            }
        }

        protected override IPropertyAdapter XddPropertyAdapterInternal
        {
            get
            {
                IPropertyContainer addressProperty = FirstAddressInterface;
                // Not cached: each access creates the lookup again, and SetHandler reads it twice.
                return IDeviceUtility.GetXddPropertyAdapter(AddressMappingUtilityAddressAttribute.XddInput, addressProperty);
            }
        }

        protected override object GetHandler(PropertyAdapterBase adapter)
        {
            IPropertyContainer addressProperty = FirstAddressInterface;
            // -1 marks "no address container" to the caller.
            return addressProperty != null ? addressProperty.GetStartAddress() : -1;
        }


        protected override void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
            // Indexed with [0] below, so this list must hold at least one container whenever an
            // Xdd adapter exists.
            IList<IPropertyContainer> theContainer = DetailsController.GetAddressObjectsByPropertyAdapterNamePC(Name);
            // With no Xdd adapter, the write is dropped and no refresh happens.
            if (XddPropertyAdapterInternal != null)
            {
                // The communication type is read from the container's addressee config object; it
                // falls back to 0 when the attribute is missing.
                int communicationtype = theContainer[0].GetAddresseeConfigObject(true).AttributeAccess.GetAnyAttribute<int>(
                    "AMCommunicationType", new AttributeAccessCode(), 0);

                XddPropertyAdapterInternal.PropertyValue = propertyValue.ToString();
                // Only type 1 skips the command. Every other value, including the fallback 0,
                // fires it with the client data chosen for that type.
                if (communicationtype != 1)
                {
                    IDeviceUtility.FireAMAddressChangedCommand(
                        AddressMappingUtility.GetCommunicationClientData(m_AddressMapController.PossibleTypeElements, communicationtype),
                        DetailsController.InterfaceSubmodule,
                        theContainer[0]);
                }

                // Refreshes other controls so that they show values that depend on the new
                // address.
                DetailsController.UpdateRefreshableControls();
            }
        }

        protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // With no command, placeholder texts are returned.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
            else
            {
                // A real undo label is built only for this controller's own property; other
                // adapters get the placeholders.
                if (propertyAdapter.PropertyName == Name)
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions),
                          new MultiLanguageString("TextAddress", typeof(PnVirtualDeviceDialogController)),
                          new MultiLanguageString("Undo_IDeviceTransferArea", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)),
                          AttributeUtilities.GetName(DetailsController.GetLocalSubmoduleByPositionnumber().CoreObject));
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
        }

        /// <summary>
        /// Refresh the isy user data
        /// </summary>
        public override void Refresh()
        {
            m_PropertyAdapter.ReValidate();
        }

    }
}
