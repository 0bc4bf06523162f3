// Stands in for the host framework's Siemens.Automation.DomainServices interface ICustomMnemonicAddress, as the PLC languages name it:
// an address written in the mnemonic that is asked for rather than the one the user set.
namespace Siemens.Automation.DomainServices
{
    public interface ICustomMnemonicAddress
    {
        /// <summary>The address as text in that mnemonic.</summary>
        string GetUIRepresentation(IAddressDescriptor addressDescriptor, Siemens.Automation.DomainModel.Mnemonic mnemonic);
    }
}
