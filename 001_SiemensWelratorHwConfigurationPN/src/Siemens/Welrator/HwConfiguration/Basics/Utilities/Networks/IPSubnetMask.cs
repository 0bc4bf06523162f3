using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>The subnet mask of a node of an Ethernet subnet.</summary>
    public class IPSubnetMask : IPAddressBase
    {
        private const string s_NodeAttribute = "NodeIPSubnetMask";

        public IPSubnetMask()
        {
        }

        public IPSubnetMask(long value) : base(value)
        {
        }

        public IPSubnetMask(string text) : base(text)
        {
        }

        public IPSubnetMask(ICoreObject node) : base(node, s_NodeAttribute)
        {
        }

        protected override string NodeAttributeName => s_NodeAttribute;

        /// <summary>The address of the network the address is in: the address with the mask's bits only.</summary>
        public long GetNetAddress(IPAddressBase address)
        {
            return address.AsInt64 & AsInt64;
        }
    }
}
