/*
 * Builds transfer-area DTOs from a local area, a remote area or a pair of them. For each area the
 * builder reads its IO type, its first input and first output address, and each address's start,
 * length in bytes and process image part. When both areas exist, the name, clock-sync flag and
 * communication type come from the local area. A single area fills only the side it belongs to and
 * leaves the other null.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class TransferAreaDtoBuilder : ITransferAreaDtoBuilder
    {
        /// <summary>
        /// Returns null when both areas are null; when only one is given, the single-area overload
        /// builds a DTO with the other side null.
        /// </summary>
        public ITransferAreaDto Create(ICoreObject localTransferArea, ICoreObject remoteTransferArea)
        {
            if (localTransferArea == null && remoteTransferArea == null)
            {
                return null;
            }
            else if (localTransferArea == null)
            {
                return Create(remoteTransferArea, true);
            }
            else if (remoteTransferArea == null)
            {
                return Create(localTransferArea, false);
            }

            ITransferAreaSiteDto localTransferAreaSiteDto = CreateTransferAreaSiteDto(localTransferArea);

            ITransferAreaSiteDto remoteTransferAreaSiteDto = CreateTransferAreaSiteDto(remoteTransferArea);

            string name = localTransferArea.GetName();

            // The clock-sync flag is read from the local area only, and false is passed as the
            // default when the attribute cannot be read.
            bool isIsochoronous = localTransferArea.GetConfigObject().AttributeAccess.GetAnyAttribute("ClockSyncMode", new AttributeAccessCode(), false);

            return new TransferAreaDto(GetCommunicationType(localTransferArea), isIsochoronous, localTransferAreaSiteDto, name, remoteTransferAreaSiteDto);
        }

        /// <summary>
        /// The remote flag only decides whether the one site goes into Local or Remote; name,
        /// clock-sync flag and communication type are all read from this area.
        /// </summary>
        private ITransferAreaDto Create(ICoreObject transferArea, bool remote)
        {
            ITransferAreaSiteDto transferAreaSiteDto = CreateTransferAreaSiteDto(transferArea);

            string name = transferArea.GetName();

            bool isIsochoronous = transferArea.GetConfigObject().AttributeAccess.GetAnyAttribute("ClockSyncMode", new AttributeAccessCode(), false);

            return new TransferAreaDto(GetCommunicationType(transferArea), isIsochoronous, remote ? null : transferAreaSiteDto, name, remote ? transferAreaSiteDto : null);
        }

        /// <summary>
        /// Only the first input and the first output address are used, so any further addresses of
        /// the same IO type are ignored.
        /// </summary>
        private ITransferAreaSiteDto CreateTransferAreaSiteDto(ICoreObject transferArea)
        {
            var ioType = TransferAreasHelper.GetIoTypeOfTransferArea(transferArea);

            var allAddresses = AddressUtility.GetAllAddressesChecked(transferArea);

            IIDeviceTransferAreaAddressParameters iAddressParameter = null;

            IIDeviceTransferAreaAddressParameters qAddressParameter = null;

            // With no addresses both parameter objects stay null, and the site is still built with
            // its IO type.
            if (allAddresses.Count() > 0)
            {
                var iAddress = allAddresses.FirstOrDefault(item => item.GetIoType() == IoType.Input);

                var qAddress = allAddresses.FirstOrDefault(item => item.GetIoType() == IoType.Output);

                if (iAddress != null)
                {
                    iAddressParameter = CreateTransferAreaAddressParameters(transferArea, iAddress, IoType.Input);
                }

                if (qAddress != null)
                {
                    qAddressParameter = CreateTransferAreaAddressParameters(transferArea, qAddress, IoType.Output);
                }
            }

            return new TransferAreaSiteDto(ioType, iAddressParameter, qAddressParameter);
        }

        private int GetCommunicationType(ICoreObject transferArea)
        {
            int communicationType;

            // -1 is passed as the default when the AMCommunicationType attribute cannot be read.
            transferArea.GetAttribute("AMCommunicationType", typeof(IPersistentExpandoData).FullName, out communicationType, -1, false);

            return communicationType;
        }
        /// <summary>
        /// Builds the parameters for one address; an IO type other than Input or Output leaves the
        /// transfer-area IO type as Unknown.
        /// </summary>
        private IIDeviceTransferAreaAddressParameters CreateTransferAreaAddressParameters(ICoreObject transferArea, Automation.Basics.DataBinding.IPropertyContainer address, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType ioType)
        {
            int length = Convert.ToInt32(GetAddressLength(transferArea, address));
            int startAddress = -1;
            int processImagePartNumberS7Plus = 0;

            startAddress = address.GetStartAddress();
            processImagePartNumberS7Plus = address.GetProcessImagePartNumberS7Plus();

            IDeviceTransferAreaIoType transferAreaIoType = IDeviceTransferAreaIoType.Unknown;
            switch (ioType)
            {
                case Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.Input:
                    transferAreaIoType = IDeviceTransferAreaIoType.Input;
                    break;
                case Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.Output:
                    transferAreaIoType = IDeviceTransferAreaIoType.Output;
                    break;
            }
            return new TransferAreaAddressParameters(transferAreaIoType, length, startAddress, processImagePartNumberS7Plus);
        }

        /// <summary>
        /// Turns the address length from bits into bytes by integer division, with a minimum of one
        /// byte: 16 gives 2, 12 gives 1 and 4 gives 0, which is raised to 1. A null object or
        /// address returns 0.
        /// </summary>
        private int GetAddressLength(ICoreObject selectedObject, Automation.Basics.DataBinding.IPropertyContainer address)
        {
            int length;

            int value = 0;

            if (selectedObject != null && address != null)
            {
                value = address.GetLength(0);
                length = value / 8;
                if (length == 0)
                {
                    length = 1;
                }
                return length;
            }
            else
            {
                return value;
            }
        }
    }
}
