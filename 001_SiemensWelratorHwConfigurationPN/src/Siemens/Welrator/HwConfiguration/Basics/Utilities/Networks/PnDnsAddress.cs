using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>One DNS server address (IPv4, as a number) of an object's DNS address container.</summary>
    public class PnDnsAddress
    {
        public PnDnsAddress(PnDnsAddressContainer container)
        {
            Container = container;
        }

        public PnDnsAddressContainer Container { get; }

        public long Value { get; set; }
    }
}
