// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressService
    {
        /// <summary>The address as the user reads it (%I0.0, %MW2 ...).</summary>
        string GetUIRepresentation(IAddressDescriptor addressDescriptor);

        /// <summary>The descriptor of an address given as text, for an object type in an address scope.</summary>
        IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address);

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
