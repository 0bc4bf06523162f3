using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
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

        /// <summary>
        /// The ids of the messages the address gets against the interfaces' own IP settings (the "NodeIPAddress" and
        /// "NodeIPSubnetMask" of each interface's node): it is the address of an interface, or the network or broadcast
        /// address of an interface's subnet. None where it passes.
        /// </summary>
        public IEnumerable<string> CheckAgainstInterfaces(IEnumerable<ICoreObject> interfaces, IHwcnBasicsFacade facade)
        {
            List<string> messageIds = new List<string>();
            foreach (ICoreObject interfaceSubmodule in interfaces ?? new ICoreObject[0])
            {
                IConfigBase node = facade?.GetConfigObject(interfaceSubmodule)?.GetNode(0);
                if (node == null)
                {
                    continue;
                }
                long ipAddress = node.AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", new AttributeAccessCode(), 0);
                long subnetMask = node.AttributeAccess.GetAnyAttribute<long>("NodeIPSubnetMask", new AttributeAccessCode(), 0) & 0xFFFFFFFF;
                if (ipAddress == 0)
                {
                    continue;
                }
                if (Value == ipAddress)
                {
                    messageIds.Add("DNS_CONFIGURATION_SAME_IPADDRESS");
                }
                else if (subnetMask != 0 && (Value & subnetMask) == (ipAddress & subnetMask))
                {
                    long hostPart = Value & ~subnetMask & 0xFFFFFFFF;
                    if (hostPart == 0)
                    {
                        messageIds.Add("DNS_CONFIGURATION_INVALID_ADDRESS_NETADDRESS");
                    }
                    else if (hostPart == (~subnetMask & 0xFFFFFFFF))
                    {
                        messageIds.Add("DNS_CONFIGURATION_INVALID_ADDRESS_BROADCAST");
                    }
                }
            }
            return messageIds;
        }
    }
}
