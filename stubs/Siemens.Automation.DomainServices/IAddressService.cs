// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressService
    {
        /// <summary>The address as the user reads it (%I0.0, %MW2 ...).</summary>
        string GetUIRepresentation(IAddressDescriptor addressDescriptor);

        /// <summary>The descriptor of an address given as text, for an object type in an address scope.</summary>
        IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address);

        /// <summary>The descriptor of an address given as text for a tag of the data type.</summary>
        IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address, IBLDataType dataType);

        /// <summary>The next addresses of the controller target not used yet from the start on, one for each data type, in their order.</summary>
        IAddressDescriptor[] GetNextUnusedAddresses(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, IAddressDescriptor start, IBLDataType[] dataTypes);

        /// <summary>Keeps the address for a tag of the data type from being handed out as unused; false where it can't be.</summary>
        bool ReserveAddress(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, IAddressDescriptor addressDescriptor, IBLDataType dataType);

        /// <summary>Hands the reserved addresses back; false where one of them was not reserved.</summary>
        bool ReleaseReservedAddresses(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, System.Collections.Generic.ICollection<IAddressDescriptor> addressDescriptors,
            System.Collections.Generic.ICollection<IBLDataType> dataTypes);

        /// <summary>The mnemonic (German or international) addresses are shown in.</summary>
        Siemens.Automation.DomainModel.Mnemonic CurrentMnemonic { get; }

        /// <summary>Raised when the mnemonic addresses are shown in changes.</summary>
        event System.EventHandler MnemonicChangedEvent;

        /// <summary>An empty descriptor for an address in the scope, for an object type.</summary>
        IAddressDescriptor CreateAddressDescriptor(string addressScope, string objectTypeName);

        /// <summary>The address the given number of elements of the data type after the address.</summary>
        IAddressDescriptor IncrementAddressByAddress(IAddressDescriptor address, IBLDataType dataType, int count, IBLDataType nextDataType);

        /// <summary>The address one element of the data type before the address.</summary>
        IAddressDescriptor DecrementAddress(IAddressDescriptor address, IBLDataType dataType, IBLDataType previousDataType);
    }
}
