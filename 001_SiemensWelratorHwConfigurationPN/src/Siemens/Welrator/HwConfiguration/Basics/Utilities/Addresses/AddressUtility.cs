namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;

    public static class AddressUtility
    {
        /// <summary>The base address of a module from its input and output address: the input address where it has one.</summary>
        public static IPropertyContainer GetBaseAddressObject(IPropertyContainer inputAddress, IPropertyContainer outputAddress)
        {
            return inputAddress ?? outputAddress;
        }

        /// <summary>The process image parts the addresses are in; addresses in none are skipped.</summary>
        public static IEnumerable<uint> GetPipsFromAddressObjects(IEnumerable<IPropertyContainer> addresses)
        {
            return addresses.Where(address => address?[AddressDataExtension.ProcessImagePartNumber]?.PropertyValue != null)
                .Select(address => (uint)address.GetProcessImagePartNumber());
        }
    }
}
