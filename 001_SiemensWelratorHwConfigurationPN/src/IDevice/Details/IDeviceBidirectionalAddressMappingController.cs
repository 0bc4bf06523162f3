using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.BasicServices.ToolFrameServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Tools.ActionTree.Tools;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Definitions;
using Siemens.Welrator.HwConfiguration.Definitions.Controls;
using Siemens.Welrator.HwConfiguration.Definitions.Core;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnVirtualDevice;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// Controller for the BidirectionalAddressMapping checkbox.
    /// </summary>
    internal class IDeviceBidirectionalAddressMappingController : BidirectionalAddressMappingController
    {
        /// <summary>
        /// All state is reached through the details controller passed to the base class; this class
        /// keeps no state of its own.
        /// </summary>
        internal IDeviceBidirectionalAddressMappingController(IDetailsControllerBase detailsController)
            : base(detailsController)
        {
        }

        /// <summary>
        /// binding between the AddressDataObject-property PropertyValue of the enabling-AddressParameter (input) and the Checkbox BidirectionalAddressMapping
        /// </summary>
        /// <param name="adapter">source (data-base) of the adaption (the "interface-side" of the adapting-process). It's a type of PropertyAdapterBase.</param>
        /// <returns></returns>
        protected override object GetHandler(PropertyAdapterBase adapter)
        {
            //the AddressDataObject-property PropertyValue of the enabling-AddressParameter = can be converted to bool.
            var addressObjectsRemote = DetailsController.GetAddressObjectsByPropertyAdapterNamePC("Remote");
            // With no "Remote" address objects there is nothing to map, so the checkbox is
            // disabled and shown unchecked, and the read-only checks below are skipped.
            if (!addressObjectsRemote.Any())
            {
                adapter.Enable = false;
                return false;
            }

            //Siemens.PNCases.1113859: the controllers are read-only if
            //                                1. for SystemHmi
            //                                2. during Activation of the Archive, prevent changes in the controllers when the archive is projected in the UV
            if (Subtype.IsSystemHMI((IConfigObject)DetailsController.InterfaceSubmodule) || AddressMappingUtility.IsAMCommunicationReadOnly((IConfigObject)DetailsController.InterfaceSubmodule))
            {
                // The box stays enabled but read-only, so the current state is still visible while
                // the user cannot change it.
                adapter.Enable = true;
                adapter.ReadOnly = true;
            }
            else
            {
                // Otherwise the box is editable only where the interface submodule reports
                // "PnVirtualMixSubmodulesSupported"; a missing attribute counts as false, so the
                // box is then disabled and read-only.
                adapter.Enable = ((IConfigObject)DetailsController.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnVirtualMixSubmodulesSupported", new AttributeAccessCode(), false);
                adapter.ReadOnly = !adapter.Enable;
            }

            // The box reads as checked only when exactly two "Remote" address objects exist; a
            // single one, or any other count, shows it unchecked.
            return addressObjectsRemote.Count == 2;
        }

        /// <summary>
        /// binding between the AddressDataObject-property PropertyValue of the enabling-AddressParameter (input) and the Checkbox BidirectionalAddressMapping
        /// </summary>
        /// <param name="adapter">source of the adaption. It's a type of PropertyAdapterBase.</param>
        /// <param name="propertyValue"></param>
        protected override void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
            // Only the first "RemoteForward" address object is written; any further ones are left
            // as they are.
            var remoteForwardAddressParameter = DetailsController.GetAddressObjectsByPropertyAdapterNamePC("RemoteForward").FirstOrDefault();
            // remoteForwardAddressParameter can be null if the Remote-IO is not projected
            if (remoteForwardAddressParameter == null) return;

            // Any value that is not a boolean is treated as unchecked.
            var checkBox = propertyValue is bool && (bool)propertyValue;
            if (checkBox)
            {
                //Not needed to store the io type here because of storing direction.
                var addresseeConfigObject = remoteForwardAddressParameter.GetAddresseeConfigObject(true);
                // Checking the box writes IoType 3 to the addressee object; the direction is
                // stored as well, so the previous io type does not need to be kept.
                addresseeConfigObject.AttributeAccess.SetAnyAttribute<int>("IoType", 3);
            }
            else
            {
                // Store the IoType.
                //    1. not needed to store (if "CheckBox" == true) because of storing direction.
                //    2. need to store "IoType = InputAndOutput" if user change BidirectionalAddressMapping from "checked" into "unchecked"
                IoType ioType = remoteForwardAddressParameter.GetIoType(default(IoType?));
                var addresseeConfigObject = remoteForwardAddressParameter.GetAddresseeConfigObject(true);
                addresseeConfigObject.AttributeAccess.SetAnyAttribute<int>("IoType", (int)ioType);
            }

            // The addresses of slot "R" has to be set readonly as the direction values of all I/O address and its addition parameter have to be changed to "Reserverd".
            // This is done in the following function.
            DetailsController.UpdateAllControls();
        }

        /// <summary>
        /// the Storingdirection("storing-location") für BidirectionalAddressMapping is "Undo_Modify"
        /// </summary>
        /// <param name="propertyAdapter"></param>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Without a command no undo entry is described, so all three texts fall back to
            // "default".
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            // Only changes to this controller's own property get the "Undo_Modify" description,
            // which names the transfer area and the local submodule; any other property gets the
            // defaults below.
            if (propertyAdapter.PropertyName == Name)
            {
                // This needs the local submodule found by position number, so it has to be
                // resolvable whenever a command is described for this property.
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), new MultiLanguageString("TextBidirectionalAddressMapping", typeof(PnVirtualDeviceDialogController)), new MultiLanguageString("Undo_IDeviceTransferArea", typeof(PNFunctions)), AttributeUtilities.GetName(DetailsController.GetLocalSubmoduleByPositionnumber().CoreObject));
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }
            simpleDescription = "default";
            detailedDescription = "default";
            tooltipText = "default";
        }
    }
}
