// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressFinder, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressFinder
    {
        /// <summary>The tags (and tag members) of the target at the address.</summary>
        System.Collections.Generic.IList<Siemens.Automation.Basics.Browsing.IBrowsable> FindTagsByAddressDeep(Siemens.Automation.ObjectFrame.ICoreObject target, IAddressDescriptor addressDescriptor);

        /// <summary>The tags of the target in the address range from start to end, matched to it in the mode.</summary>
        System.Collections.Generic.IList<Siemens.Automation.Basics.Browsing.IBrowsable> FindTagsByAddress(Siemens.Automation.ObjectFrame.ICoreObject target, IAddressDescriptor startDescriptor, IAddressDescriptor endDescriptor, AddressSearchMatchingMode matchingMode);
    }
}
