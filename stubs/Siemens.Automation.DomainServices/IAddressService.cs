// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressService
    {
        /// <summary>The address as the user reads it (%I0.0, %MW2 ...).</summary>
        string GetUIRepresentation(IAddressDescriptor addressDescriptor);

        /// <summary>The descriptor of an address given as text, for an object type in an address scope.</summary>
        IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address);
    }
}
