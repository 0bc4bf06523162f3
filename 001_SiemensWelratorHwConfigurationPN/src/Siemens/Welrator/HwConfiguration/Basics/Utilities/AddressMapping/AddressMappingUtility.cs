namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;

    /// <summary>
    /// The rules of an I-device's address mapping (its transfer areas): the layout its interface uses, the kinds of
    /// communication a transfer area can take, what the user may change, and the direction arrow of a mapping.
    /// </summary>
    public static class AddressMappingUtility
    {
        private const string c_AMCommunicationType = "AMCommunicationType";

        /// <summary>The layout of the I-device's transfer areas: slot based (mode 3), per submodule (subslots used), else per module.</summary>
        public static PnIDeviceModel GetIDeviceModelFromInterface(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            var code = new AttributeAccessCode();
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIDeviceModus3", code, false))
            {
                return PnIDeviceModel.SlotBased;
            }
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIDeviceUseSubslot", code.GetNew(), false) ? PnIDeviceModel.Submodule : PnIDeviceModel.Module;
        }

        /// <summary>Whether the kinds of communication of the interface's transfer areas are fixed: its layout comes from a proxy.</summary>
        public static bool IsAMCommunicationReadOnly(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return false;
            }
            PnIDeviceModel model = GetIDeviceModelFromInterface(interfaceSubmodule);
            return model == PnIDeviceModel.Proxy || model == PnIDeviceModel.UploadProxy;
        }

        /// <summary>The kind of communication of the number among those given; null where none has it.</summary>
        public static CommunicationClientData GetCommunicationClientData(IDictionary<int, CommunicationClientData> communicationTypes, int communicationType)
        {
            return IDeviceUtility.GetCommunicationClientData(communicationTypes, communicationType);
        }

        /// <summary>The kind of communication of the name among those given; null where none has it.</summary>
        public static CommunicationClientData GetCommunicationClientData(IDictionary<int, CommunicationClientData> communicationTypes, string typeName)
        {
            return IDeviceUtility.GetCommunicationClientData(communicationTypes, typeName);
        }

        /// <summary>The names of the kinds of communication the user may choose.</summary>
        public static List<string> GetListOfPossibleTypeElements(IDictionary<int, CommunicationClientData> possibleTypeElements)
        {
            return IDeviceUtility.GetListOfPossibleTypeElements(possibleTypeElements);
        }

        /// <summary>
        /// Whether the attribute of the transfer area (its virtual submodule) can't be changed by the user: the attribute
        /// is read-only there, or the transfer area's kind of communication is not one the user configures.
        /// </summary>
        public static bool IsReadonlyAttribute(string attributeName, IConfigBase virtualSubmodule, IConfigBase interfaceSubmodule, CommunicationClientData communicationClientData)
        {
            if (virtualSubmodule == null)
            {
                return false;
            }
            if (virtualSubmodule.AttributeAccess.GetAttributeProperties(attributeName)?.IsReadOnly == true)
            {
                return true;
            }
            return communicationClientData != null && !communicationClientData.UserProjectable;
        }

        /// <summary>As above, with the kind of communication the transfer area has among those given.</summary>
        public static bool IsReadonlyAttribute(string attributeName, IConfigBase virtualSubmodule, IConfigBase interfaceSubmodule, IDictionary<int, CommunicationClientData> communicationTypes)
        {
            CommunicationClientData communicationClientData = null;
            if (virtualSubmodule != null && communicationTypes != null)
            {
                int type = virtualSubmodule.AttributeAccess.GetAnyAttribute(c_AMCommunicationType, new AttributeAccessCode(), 0);
                communicationClientData = GetCommunicationClientData(communicationTypes, type);
            }
            return IsReadonlyAttribute(attributeName, virtualSubmodule, interfaceSubmodule, communicationClientData);
        }

        /// <summary>
        /// Whether the virtual device (layer) can take one more transfer area: the transfer areas <paramref name="count"/>
        /// finds there, with the <paramref name="additional"/> ones, stay below the maximum the interface's attribute
        /// gives (no maximum where it gives none).
        /// </summary>
        public static bool CanCreateOneMoreTransferArea(IConfigObject interfaceSubmodule, string maximumAttributeName, int additional, ICoreObject virtualDevice, Func<IConfigBase, int> count)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            if (count == null)
            {
                throw new ArgumentNullException(nameof(count));
            }
            int maximum = interfaceSubmodule.AttributeAccess.GetAnyAttribute(maximumAttributeName, new AttributeAccessCode(), int.MaxValue);
            IConfigBase layer = virtualDevice == null ? null : interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDevice);
            int existing = layer == null ? 0 : count(layer);
            return existing + additional < maximum;
        }

        /// <summary>The other way: left and right change places, the others stay.</summary>
        public static AddressMapColumnSetup.ArrowDirection InvertArrowDirection(AddressMapColumnSetup.ArrowDirection direction)
        {
            switch (direction)
            {
                case AddressMapColumnSetup.ArrowDirection.Left:
                    return AddressMapColumnSetup.ArrowDirection.Right;
                case AddressMapColumnSetup.ArrowDirection.Right:
                    return AddressMapColumnSetup.ArrowDirection.Left;
                default:
                    return direction;
            }
        }

        /// <summary>
        /// The I/O type the arrow stands for: seen from the remote side a left arrow is an output, another an input. That
        /// is the remote transfer area's type where there is one, else the local one's (the other way round).
        /// </summary>
        public static IoType GetIoTypeFromArrowDirection(AddressMapColumnSetup.ArrowDirection direction, bool hasRemoteAddressData)
        {
            IoType remoteIoType = direction == AddressMapColumnSetup.ArrowDirection.Left ? IoType.Output : IoType.Input;
            return hasRemoteAddressData ? remoteIoType : IDeviceUtility.InvertIOType(remoteIoType);
        }
    }
}
