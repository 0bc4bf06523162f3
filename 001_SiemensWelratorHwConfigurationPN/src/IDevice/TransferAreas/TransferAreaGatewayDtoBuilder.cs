/*
 * Builds a TransferAreaGatewayDto for one transfer area of a gateway device's interface and lets
 * callers link two such DTOs as partners. Create takes one of two reading paths. For a PN/PN GSDML
 * coupler it reads the transfer type, IOxS flag and byte counts from the coupler's properties and
 * uses the transfer area's container as the slot. Otherwise it uses the area's parent as the slot
 * and reads expando and UI attributes. Both paths then add slot, subslot, name and the local flag,
 * and return early for areas assigned outside the project. Remaining areas get their assigned
 * master and address ranges from the area itself (coupler) or from the matching area in the
 * virtual I-device, then the isochronous flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Info;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Cmd;
using Siemens.Welrator.HwConfiguration.Basics.Context;
using Siemens.Welrator.HwConfiguration.Basics.Store;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Catalog.Facade.Contract;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.ET200;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.PnPnCoupler;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class TransferAreaGatewayDtoBuilder : ITransferAreaGatewayDtoBuilder
    {
        /// <summary>
        /// Value of the "SharedIoAssignment" attribute that ends Create before master, addresses
        /// and the isochronous flag are filled in.
        /// </summary>
        private const int MODULE_IS_ASSIGNED_OUTSIDE_OF_PROJECT = 1; // Module is assigned outside of project

        /// <summary>
        /// The three object arguments are checked for null and an ArgumentNullException is thrown
        /// for each. The DTO always carries the ids of device, interface and local area together
        /// with the local area's context.
        /// </summary>
        public ITransferAreaGatewayDto Create(ICoreObject deviceMod, ICoreObject interfaceMod,
            ICoreObject localTransferArea, ICoreObject partnerTransferArea)
        {
            if (deviceMod == null)
            {
                throw new ArgumentNullException("deviceMod");
            }
            if (interfaceMod == null)
            {
                throw new ArgumentNullException("interfaceMod");
            }
            if (localTransferArea == null)
            {
                throw new ArgumentNullException("localTransferArea");
            }

            var localTransferAreaCOT = localTransferArea.GetConfigObject();
            IConfigBase hardwareModuleCOT;
            // The coupler test is made on the config object of the interface's parent, and it
            // selects both the attribute source and where the master and addresses come from
            // later.
            var isPnPnGsdmlCoupler = GSDTransferAreaCollector.IsGSDMLPnPnCoupler(interfaceMod.GetParent().GetConfigObject());
            var transferAreaGatewayDto = new TransferAreaGatewayDto
                {
                    ID_Gateway_Device = deviceMod.Id,
                    ID_Interface = interfaceMod.Id,
                    ID_LocalTransferArea = localTransferArea.Id,
                    CoreContext = localTransferArea.Context
                };

            if (isPnPnGsdmlCoupler)
            {
                hardwareModuleCOT = localTransferAreaCOT.GetContainer();
                bool isIOxSGood;
                TransferTypes transferType;
                GSDTransferAreaCollector.GetPnPnGsdmlProperties(localTransferAreaCOT, hardwareModuleCOT, out isIOxSGood, out transferType);
                transferAreaGatewayDto.TransferAreaType = transferType;
                transferAreaGatewayDto.IsIOxSGood = isIOxSGood;
                transferAreaGatewayDto.InBytes = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
                // With IOxS good, one byte less than "InAddressRange" is reported: a range of 9
                // gives InBytes 8.
                if (transferAreaGatewayDto.IsIOxSGood)
                {
                    transferAreaGatewayDto.InBytes--;
                }
                transferAreaGatewayDto.OutBytes = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0);
            }
            else
            {
                hardwareModuleCOT = localTransferArea.GetParent().GetConfigObject();
                uint transferType;
                // A missing "TransferType" attribute yields 32768.
                CoreAttributeAccess.GetAttribute<uint>(localTransferArea, "TransferType", typeof(IPersistentExpandoData).FullName, out transferType, 32768u);
                TransferTypes transferTypeEnumValue;
                // Enum.TryParse accepts any numeric string even when no member has that value, so
                // IsDefined is what makes an undefined number, such as a missing attribute's
                // default if it matches no member, throw.
                if(!Enum.TryParse(transferType.ToString(), out transferTypeEnumValue) || !Enum.IsDefined(typeof(TransferTypes), transferTypeEnumValue))
                {
                    throw new InvalidOperationException("Invalid transfer type " + transferType + " found!");
                }
                transferAreaGatewayDto.TransferAreaType = transferTypeEnumValue;
                transferAreaGatewayDto.IsIOxSGood = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<bool>("IsIOxSGood", new AttributeAccessCode(), false);
                transferAreaGatewayDto.InBytes = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<int>("InAddressRangeUI", new AttributeAccessCode(), 0);
                transferAreaGatewayDto.OutBytes = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<int>("OutAddressRangeUI", new AttributeAccessCode(), 0);
            }

            int positionNumberModule;
            // Slot and subslot default to -1 when "PositionNumber" is missing, and that -1 is
            // passed on unchanged to the partner search below.
            CoreAttributeAccess.GetAttribute<int>(hardwareModuleCOT.CoreObject, "PositionNumber", typeof(IDeviceItemData).FullName,
                    out positionNumberModule, -1);
            transferAreaGatewayDto.Slotnumber = positionNumberModule;

            int positionNumberSubmodule;
            CoreAttributeAccess.GetAttribute<int>(localTransferArea, "PositionNumber",
                typeof(IDeviceItemData).FullName, out positionNumberSubmodule, -1);
            transferAreaGatewayDto.Subslotnumber = positionNumberSubmodule;

            string nameTA;
            CoreAttributeAccess.GetAttribute<string>(localTransferArea, "Name", typeof(ICoreAttributes).FullName, out nameTA, string.Empty);
            transferAreaGatewayDto.Name = nameTA;
            transferAreaGatewayDto.IsLocalTransferArea = IsLocalTransferArea(localTransferAreaCOT);

            uint nAssignment;
            // No default is passed, so the value produced for a missing attribute is whatever this
            // overload of GetAttribute supplies.
            CoreAttributeAccess.GetAttribute<uint>(localTransferAreaCOT.CoreObject, "SharedIoAssignment", typeof(IPersistentExpandoData).FullName, out nAssignment);
            if (nAssignment == MODULE_IS_ASSIGNED_OUTSIDE_OF_PROJECT)
            {   // if slave is assigned outside of project, we stop here and return already collected information
                return transferAreaGatewayDto;
            }

            if (isPnPnGsdmlCoupler)
            {
                // On the coupler path the master and addresses come from the local area itself;
                // its input address-range controller must exist, or reading Id throws.
                var addressController = localTransferArea.GetAddressRangeController(AttributeValues.IoType.Input);
                transferAreaGatewayDto.ID_AssignedMaster = addressController.Id;
                SetTransferAreaAddressParameters(transferAreaGatewayDto, localTransferArea);
            }
            else
            {
                // The partner is looked up in the virtual I-device by this area's slot and
                // subslot; if it is not found, ID_AssignedMaster and both addresses stay unset.
                var partnerArea = GetRemoteTransferArea(interfaceMod, transferAreaGatewayDto.Slotnumber, positionNumberSubmodule);
                if (partnerArea != null)
                {
                    var addressController = partnerArea.GetAddressRangeController(AttributeValues.IoType.Input);
                    transferAreaGatewayDto.ID_AssignedMaster = addressController.Id;
                    SetTransferAreaAddressParameters(transferAreaGatewayDto, partnerArea);
                }
            }

            transferAreaGatewayDto.IsIsochron = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", new AttributeAccessCode(), false);

            return transferAreaGatewayDto;
        }

        /// <summary>
        /// Reads "Direction", defaulting to 0, and treats the values 4 through 7 inclusive as
        /// local: 5 gives true, while 0 or 8 give false.
        /// </summary>
        private bool IsLocalTransferArea(IConfigBase localTransferAreaCOT)
        {
            uint direction = localTransferAreaCOT.AttributeAccess.GetAnyAttribute<uint>("Direction", new AttributeAccessCode(), 0);
            Direction dir;
            const int FIRST_LOCAL_ENUM = 4;
            const int LAST_LOCAL_ENUM = 7;
            if (Enum.TryParse(direction.ToString(), out dir) && dir >= (Direction)FIRST_LOCAL_ENUM && dir <= (Direction)LAST_LOCAL_ENUM)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Links the two DTOs both ways, but only when both are TransferAreaGatewayDto instances
        /// and the first is not local; in any other case neither is changed.
        /// </summary>
        public void SetPartnerTransferArea(ITransferAreaGatewayDto dto, ITransferAreaGatewayDto partnerTransferDto)
        {
            var transferAreaDto = dto as TransferAreaGatewayDto;
            var partnerTransferAreaDto = partnerTransferDto as TransferAreaGatewayDto;

            if (transferAreaDto != null && partnerTransferAreaDto != null && !transferAreaDto.IsLocalTransferArea)
            {
                transferAreaDto.PartnerTransferArea = partnerTransferDto;
                partnerTransferAreaDto.PartnerTransferArea = transferAreaDto;
            }
        }

        /// <summary>
        /// Only entry 0 of each address container is used for length, start address and
        /// process-image part. A direction with no container keeps its previous address value.
        /// </summary>
        private void SetTransferAreaAddressParameters(TransferAreaGatewayDto dto, ICoreObject remoteTransferArea)
        {
            if (remoteTransferArea == null)
            {
                return;
            }

            bool isAddress64Bit;
            IPropertyContainer inAddrContainer, outAddrContainer;
            if (AddressUtility.GetAddressObjectsOfModule(remoteTransferArea, out inAddrContainer, out outAddrContainer, out isAddress64Bit))
            {
                if (inAddrContainer != null)
                {
                    dto.InAddress = new TransferAreaAddressParameters(inAddrContainer.GetLength(0),
                        inAddrContainer.GetStartAddress(0),
                        inAddrContainer.GetProcessImagePartNumberS7Plus(0));
                }
                if (outAddrContainer != null)
                {
                    dto.OutAddress = new TransferAreaAddressParameters(outAddrContainer.GetLength(0),
                        outAddrContainer.GetStartAddress(0),
                        outAddrContainer.GetProcessImagePartNumberS7Plus(0));
                }
            }
        }

        /// <summary>
        /// Finds the virtual module whose position number equals the local slot, then that module's
        /// device item whose position number equals the local subslot. It returns null if there is
        /// no virtual I-device or no such module.
        /// </summary>
        private ICoreObject GetRemoteTransferArea(ICoreObject itfSubmodule, int localPosNumber, int targetSubmodulePosNumber)
        {
            var virtualDevice = itfSubmodule.GetVirtualIDevice(true);
            if (virtualDevice == null)
            {
                return null;
            }
            var submodules = NavigationUtilities.GetVirtualModules(virtualDevice, false);
            var remoteModule = GetVirtualDeviceItem(submodules, localPosNumber);
            if (remoteModule == null)
            {
                return null;
            }
            var submodulesOfRemoteModule = remoteModule.GetLinkedObjects(DeviceItemData.DeviceItems).Cast<ICoreObject>().ToArray();
            return GetVirtualDeviceItem(submodulesOfRemoteModule, targetSubmodulePosNumber);
        }

        /// <summary>
        /// Returns the first item whose "PositionNumber" equals the target. Items without the
        /// attribute read as -1, so a target of -1 matches the first of them.
        /// </summary>
        private ICoreObject GetVirtualDeviceItem(System.Collections.Generic.IEnumerable<ICoreObject> coreObjects, int targetPositionNumber)
        {
            foreach (var tempObject in coreObjects)
            {
                int tempPositionNumber;
                CoreAttributeAccess.GetAttribute<int>(tempObject, "PositionNumber", typeof(IDeviceItemData).FullName, out tempPositionNumber, -1);
                if (tempPositionNumber == targetPositionNumber)
                {
                    return tempObject;
                }
            }
            return null;
        }

    }
}
