using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The DNS server addresses of a configuration object, kept in its blob attribute "DnsAddressContainer" (eight bytes an
    /// address, in order). Changes stay in the container until <see cref="WriteToConfigObject"/>.
    /// </summary>
    public class PnDnsAddressContainer : IEnumerable<PnDnsAddress>
    {
        private const string s_AttributeName = "DnsAddressContainer";
        private readonly List<PnDnsAddress> m_Addresses = new List<PnDnsAddress>();

        private PnDnsAddressContainer(IConfigBase configObject)
        {
            ConfigObject = configObject;
        }

        /// <summary>The container of the object's addresses as its attribute holds them now.</summary>
        public static PnDnsAddressContainer CreateInstance(IConfigBase configObject)
        {
            var container = new PnDnsAddressContainer(configObject);
            container.ReadFromConfigObject();
            return container;
        }

        public IConfigBase ConfigObject { get; }

        public int Count => m_Addresses.Count;

        /// <summary>A new address of the container (0.0.0.0); it belongs to the list once it is added.</summary>
        public PnDnsAddress CreateNew(bool createDefault)
        {
            return new PnDnsAddress(this);
        }

        /// <summary>Adds the address; false (and nothing added) when the container holds it, or an address of its value, already.</summary>
        public bool Add(PnDnsAddress address)
        {
            if (address == null || m_Addresses.Contains(address) || (address.Value != 0 && Contains(address.Value)))
            {
                return false;
            }
            m_Addresses.Add(address);
            return true;
        }

        public void Remove(IEnumerable<PnDnsAddress> addresses)
        {
            foreach (PnDnsAddress address in addresses.ToList())
            {
                m_Addresses.Remove(address);
            }
        }

        public bool Contains(long address)
        {
            return m_Addresses.Any(a => a.Value == address);
        }

        /// <summary>Replaces the container's addresses by those the attribute holds.</summary>
        public void ReadFromConfigObject()
        {
            m_Addresses.Clear();
            CoreBlob blob = ConfigObject?.AttributeAccess.GetAnyAttribute<CoreBlob>(s_AttributeName, new AttributeAccessCode(), null);
            byte[] data = blob == null ? new byte[0] : blob.ReadToArray();
            for (int offset = 0; offset + 8 <= data.Length; offset += 8)
            {
                m_Addresses.Add(new PnDnsAddress(this) { Value = BitConverter.ToInt64(data, offset) });
            }
        }

        public void WriteToConfigObject()
        {
            byte[] data = m_Addresses.SelectMany(a => BitConverter.GetBytes(a.Value)).ToArray();
            ConfigObject.AttributeAccess.SetAnyAttribute(s_AttributeName, new CoreBlob(data));
        }

        /// <summary>The feedback service the DNS configuration's messages come from.</summary>
        private const string s_FeedbackServiceId = "Hwcn-PnFunctions-DnsFeedback";

        /// <summary>
        /// Checks the object's DNS addresses against its PROFINET interfaces (<see cref="PnDnsAddress.CheckAgainstInterfaces"/>):
        /// each message is logged for the object with the address, which makes the object inconsistent.
        /// </summary>
        public void CheckConsistency(ICheckConsistencyMethodData data)
        {
            IHwcnBasicsFacade facade = ConfigObject?.ConfigObject.HwcnBasicsFacade;
            if (data == null || facade?.LinkNavigator == null)
            {
                return;
            }
            ReadFromConfigObject();
            IHwcnCoreObjectCollection interfaces = facade.LinkNavigator.GetObjects(ConfigObject.CoreObject, "LinkNavigator", "GetInterfacesLocalExt");
            GetPnInterfacesOfCollection(interfaces, ConfigObject);
            foreach (PnDnsAddress address in m_Addresses)
            {
                foreach (string messageId in address.CheckAgainstInterfaces(interfaces, facade))
                {
                    data.SetReturnCode(ConfigObject, ActionReturnCode.Inconsistency);
                    data.Log(ConfigObject, s_FeedbackServiceId, messageId, new Siemens.Automation.CommonServices.MessageCellParameters(null, new object[] { new System.Net.IPAddress(BitConverter.GetBytes((uint)address.Value).Reverse().ToArray()).ToString() }));
                }
            }
        }

        /// <summary>Leaves in the collection of interfaces (of the object) only its PROFINET interfaces.</summary>
        public static void GetPnInterfacesOfCollection(IHwcnCoreObjectCollection interfaces, IConfigBase configObject)
        {
            if (interfaces == null || configObject == null)
            {
                return;
            }
            IHwcnBasicsFacade facade = configObject.ConfigObject.HwcnBasicsFacade;
            foreach (ICoreObject interfaceSubmodule in interfaces.ToList())
            {
                if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.IsPnInterfaceSubmodule(facade.GetConfigObject(interfaceSubmodule)))
                {
                    interfaces.Remove(interfaceSubmodule);
                }
            }
        }

        public IEnumerator<PnDnsAddress> GetEnumerator() => m_Addresses.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
