/*
 * Computes a CPU's new-system-pages settings from attributes of the CPU, its interface submodules
 * and their Ethernet port nodes, and turns changes of those attributes into topic notifications.
 * The constructor collects the relevant interfaces into m_InterfaceList and registers change
 * handlers. Apart from that list, nothing is cached, and the property getters read live attributes
 * on each access. Handlers publish topics that the property adapters use only as refresh triggers,
 * and Dispose walks the same list to unregister the handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Local = Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Resource;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class NewSystemPagesRole : INewSystemPagesRole, IDisposable
    {
        private readonly IConfigBase m_Cpu;
        private readonly IHwcnNotificationService m_HwcnNotificationService;

        /// <summary>
        /// Holds the interfaces that have at least one Ethernet port node and is built once in the
        /// constructor. It drives both the address computation and the unregistering in Dispose.
        /// </summary>
        private List<IConfigObject> m_InterfaceList;
        /// <summary>
        /// After construction this holds only the interface collection of the last module visited
        /// during registration.
        /// </summary>
        private IConfigObjectCollection m_Interfaces;

        /// <summary>
        /// Fixed at construction, it chooses between scanning the CPU plus its partner or the whole
        /// rack, and decides whether cluster attributes are watched.
        /// </summary>
        private readonly bool m_IsRedundant;

        internal NewSystemPagesRole(IConfigBase cpu)
        {
            m_Cpu = cpu;
            // Must be set before the registration calls below, which branch on it.
            m_IsRedundant = m_Cpu.IsHardwareRedundantCapable();
            m_HwcnNotificationService = m_Cpu.ConfigObject.GetWorkingContext().DlcResolver.Get<IHwcnNotificationService>();
            RegisterEnableWebServerViaIpAddressStatusChange();
            RegisterWebServerStatusChange();
            RegisterOnlineStateChange();
        }

        #region Process valid attribute value

        /// <summary>
        /// Gets or sets EnableSystemWebPages of the CPU.
        /// </summary>
        /// <returns> Value of EnableSystemWebPages. </returns>
        bool INewSystemPagesRole.EnableSystemWebPages
        {
            get => GetEnableSystemWebPagesState();
            set => SetEnableSystemWebPages(value);
        }

        /// <summary>
        /// Get AddressNewSystemPagesState of the CPU.
        /// </summary>
        /// <returns> Value of address new system pages. </returns>
        string INewSystemPagesRole.AddressNewSystemPages => GetAddressNewSystemPagesState();


        /// <summary>
        /// Gets the firmware version of CPU
        /// </summary>
        /// <returns>The firmware version of CPU</returns>
        MultiLanguageString INewSystemPagesRole.FirmwareVersion => GetFirmwareVersionWhenOnline();

        /// <summary>
        /// Gets the EnableWebServerViaIpAddressStatus of the CPU.
        /// </summary>
        /// <returns> Value of EnableWebServerViaIpAddressStatus. </returns>
        bool INewSystemPagesRole.EnableWebServerViaIpAddressStatus => GetEnableWebServerViaIpAddressStatus();

        /// <summary>
        /// Gets the IsWebServerActivted of the CPU.
        /// </summary>
        /// <returns> Value of IsWebServerActivted. </returns>
        bool INewSystemPagesRole.IsWebServerActivted => GetWebServerState();

        private bool GetEnableWebServerViaIpAddressStatus()
        {
            var enableList = new List<bool>();
            foreach (var inter in m_InterfaceList)
            {
                // A failed read falls back to false, so an interface whose attribute is missing
                // counts as disabled.
                enableList.Add(inter.AttributeAccess.GetAnyAttribute("EnableWebServerAccess4IE", new AttributeAccessCode{}, false));
            }
            // True if at least one interface enables access; an empty interface list yields false.
            return enableList.Contains(true) ? true : false;
        }
        #endregion

        #region GetState
        private bool GetEnableSystemWebPagesState()
        {
            return m_Cpu.AttributeAccess.GetAnyAttribute("EnableSystemWebPages", new AttributeAccessCode{}, false);
        }

        private bool GetWebServerState()
        {
            // The factory is resolved and a domain access object is built on every call, so the
            // result follows the current configuration.
            return m_Cpu.ConfigObject.GetWorkingContext().DlcResolver.Get<IWebServerDomainAccessFactory>().Create(m_Cpu.ConfigObject).IsWebserverPvcEnabled();
        }

        private void SetEnableSystemWebPages(bool value)
        {
            m_Cpu.AttributeAccess.SetAnyAttribute("EnableSystemWebPages", value);
        }

        private bool IsWebServerAccessEnabled(IConfigObject inter, AttributeAccessCode attributeAccessCode, out Int64 ipAddress)
        {
            // Any flag value that is not a boolean true is treated as disabled and reports address
            // 0.
            CoreAttributeAccess.GetAttribute(inter.ConfigObject.CoreObject, "EnableWebServerAccess4IE",typeof(IPersistentExpandoData).FullName,out object flag);
            if (flag is bool && (bool) flag)
            {
                var node = NavigationUtilities.GetNode(inter.ConfigObject, (int)RackInterNodeType.EthernetPort);
                ipAddress = ((IConfigObject) node).AttributeAccess.GetAnyAttribute("NodeIPAddress", attributeAccessCode, (Int64)0);
                // A zero address or a failed read counts as not configured, so the interface
                // contributes no line to the address text.
                return attributeAccessCode.IsOkay && ipAddress != 0;
            }
            ipAddress = 0;
            return false;
        }

        private bool IsNodeClusterUsed(IConfigObject inter, AttributeAccessCode attributeAccessCode, out Int64 clusterIpAddress)
        {
            var node = NavigationUtilities.GetNode(inter.ConfigObject, (int)RackInterNodeType.EthernetPort);
            var nodeClusterUsedFlag = ((IConfigObject) node).AttributeAccess.GetAnyAttribute("NodeClusterUsed", attributeAccessCode, false);
            // Both operands are bools, so & gives the same result as &&: the cluster address is
            // read only when the flag was read successfully and is true.
            if (attributeAccessCode.IsOkay & nodeClusterUsedFlag)
            {
                clusterIpAddress = ((IConfigObject)node).AttributeAccess.GetAnyAttribute("NodeClusterIPAddress", attributeAccessCode, (Int64)0);
                // As with the node address, 0 or a failed read means no cluster address.
                return attributeAccessCode.IsOkay && clusterIpAddress != 0;
            }
            clusterIpAddress = 0;
            return false;
        }
        #endregion

        #region Register change of properties

        /// <summary>
        /// Register attribute changed
        /// </summary>
        private void RegisterEnableWebServerViaIpAddressStatusChange()
        {
            var moduleList = new List<IConfigObject>();
            m_InterfaceList = new List<IConfigObject>();
            // A redundant CPU looks only at itself and its linked partner, so interfaces of both
            // CPUs contribute addresses. Otherwise every module on the CPU's rack is scanned.
            if (m_IsRedundant)
            {
                moduleList.Add(m_Cpu.ConfigObject);
                moduleList.Add((IConfigObject)m_Cpu.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.RedundantPartner));
            }
            else
            {
                //Non-redundant CPU
                var rack = NavigationUtilities.GetRack(m_Cpu);
                moduleList.AddRange(NavigationUtilities.GetModulesOfRack((IConfigObject)rack).Cast<IConfigObject>().Select(element => element));
            }
            foreach(var module in moduleList)
            {
                RegisterInterfaceSubmodules(module);
            }
        }

        private void RegisterInterfaceSubmodules(IConfigObject module)
        {
            m_Interfaces = NavigationUtilities.GetInterfaceSubmodules(module);
            foreach (IConfigObject inter in m_Interfaces)
            {
                var nodes = NavigationUtilities.GetNodes(inter.ConfigObject, (int)RackInterNodeType.EthernetPort);
                // Interfaces without Ethernet port nodes are neither watched nor listed, so they
                // never contribute an address.
                if (nodes.Count > 0)
                {
                    RegisterAttributeChanged(inter);
                    if (m_IsRedundant)
                    {
                        // Cluster attributes are watched only for redundant CPUs, and Dispose
                        // unregisters them under the same condition.
                        RegisterClusterAttributesChange(nodes);
                    }
                    m_InterfaceList.Add(inter);
                }
            }
        }
        /// <summary>
        /// Register the events of properties.
        /// </summary>
        private void RegisterAttributeChanged(IConfigObject inter)
        {
            inter.BaseActions.Events.RegisterAttributeChanged("EnableWebServerAccess4IE", OnAttributeChanged);
            // Each port node's NodeIPAddress change is routed to the same handler as the access
            // flag.
            foreach (var node in NavigationUtilities.GetNodes(inter.ConfigObject, (int)RackInterNodeType.EthernetPort))
            {
                ((IConfigObject)node).BaseActions.Events.RegisterAttributeChanged(("NodeIPAddress"), OnAttributeChanged);
            }
        }

        private void RegisterClusterAttributesChange(IConfigObjectCollection nodes)
        {
            foreach (var node in nodes)
            {
                ((IConfigObject) node).BaseActions.Events.RegisterAttributeChanged("NodeClusterUsed", OnNodeClusterUsedAttributeChanged);
                ((IConfigObject) node).BaseActions.Events.RegisterAttributeChanged("NodeClusterIPAddress", OnNodeClusterIPAddressAttributeChanged);
            }
        }

        /// <summary>
        /// Gets the Firmwareversion when the Project is Online
        /// </summary>
        private MultiLanguageString GetFirmwareVersionWhenOnline()
        {
            // IsSessionReadOnly serves as the online indicator. When it is false or unreadable,
            // the localized default text from the resource class is returned.
            if (m_Cpu.AttributeAccess.GetAnyAttribute("IsSessionReadOnly", new AttributeAccessCode{}, false))
            {
                // A missing FwVersion yields the empty-string default converted to
                // MultiLanguageString.
                return (MultiLanguageString)m_Cpu.AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode{}, string.Empty);
            }

            return  new MultiLanguageString("OnlineVersionDefault",typeof(Local.NewSystemPagesResource));
        }

        /// <summary>
        /// Register Web server Status Change
        /// </summary>
        private void RegisterWebServerStatusChange()
        {
            // Changes to web server activation reuse OnAttributeChanged, so toggling it also
            // refreshes the address text, which is empty while the web server is off.
            m_Cpu.BaseActions.Events.RegisterAttributeChanged("WebServerActive", OnAttributeChanged);
        }

        /// <summary>
        /// Handle the "AttributeChanged" event for the attribute.
        /// </summary>
        private void OnAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            // Both topics carry the interface list as payload. The address adapter ignores the
            // payload and recomputes the text, so either topic triggers a refresh.
            m_HwcnNotificationService?.Publish("EnableWebServerAccess4IE", m_InterfaceList);
            m_HwcnNotificationService?.Publish("NodeIPAddress", m_InterfaceList);

        }
        private void OnNodeClusterUsedAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            m_HwcnNotificationService?.Publish("NodeClusterUsed", m_InterfaceList);
        }
        private void OnNodeClusterIPAddressAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            m_HwcnNotificationService?.Publish("NodeClusterIPAddress", m_InterfaceList);
        }
        /// <summary>
        /// Register Online State Change
        /// </summary>
        private void RegisterOnlineStateChange()
        {
            m_Cpu.BaseActions.Events.RegisterAttributeChanged("IsSessionReadOnly", OnOnlineAttributeChanged);
        }

        /// <summary>
        /// on online attributes changed
        /// </summary>
        private void OnOnlineAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            // Publishes the CPU as payload, and the firmware version adapter re-reads
            // FirmwareVersion on this topic.
            m_HwcnNotificationService?.Publish("IsSessionReadOnly", m_Cpu);
        }
        #endregion
        /// <summary>
        /// Gets the value of NodeIPadress by converting the int value to string
        /// </summary>
        /// <param name="nodeIPAddress">The value of nodeIPAdress</param>
        /// <returns>The ipAddress</returns>
        private string ConvertIPAddress(Int64 nodeIPAddress)
        {
            var culture = CultureInfo.CurrentCulture;

            // Only the low 32 bits are used, and the most significant byte is written first, so
            // 0x01020304 becomes 1.2.3.4. The masks drop any higher bits.
            Int64 byte1 = nodeIPAddress & 255;
            Int64 byte2 = (nodeIPAddress & 0xFF00) >> 8;
            Int64 byte3 = (nodeIPAddress & 0xFF0000) >> 16;
            Int64 byte4 = (nodeIPAddress & 0xFF000000) >> 24;
            return byte4.ToString(culture) + "." + byte3.ToString(culture) + "." + byte2.ToString(culture)
                   + "." + byte1.ToString(culture);
        }
        #region Address pages
        private string GetAddressNewSystemPagesState()
        {
            // With the web server off the text is empty regardless of interface settings.
            if (GetWebServerState())
            {
                var addressText = new StringBuilder(string.Empty);
                // Tracks addresses already written so each appears once, for example a cluster
                // address reported by interfaces of both redundant CPUs.
                var ipAddresses = new HashSet<long>();
                foreach(var inter in m_InterfaceList)
                {

                    if (IsWebServerAccessEnabled(inter, new AttributeAccessCode(), out var ipAddress))
                    {
                        if (ipAddresses.Add(ipAddress))
                        {
                            AppendAddress(addressText, ipAddress);
                        }

                        // The cluster address is considered only for interfaces whose own web
                        // server access is enabled with a valid address.
                        if (IsNodeClusterUsed(inter, new AttributeAccessCode(), out var nodeClusterIpAddress))
                        {
                            if (ipAddresses.Add(nodeClusterIpAddress))
                            {
                                AppendAddress(addressText, nodeClusterIpAddress);
                            }
                        }
                    }
                }

                // Each entry ends in a newline and trimming removes the last one, so two addresses
                // give two lines with no trailing break.
                return addressText.ToString().TrimEnd('\n', '\r');
            }
            else
            {
                return string.Empty;
            }
        }
        private void AppendAddress(StringBuilder addressText, long address)
        {
            // Each entry is the secure scheme prefix, the dotted address and the system-pages
            // path, followed by Environment.NewLine.
            addressText.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", "https://",
                ConvertIPAddress(address).ToString(), "/~system", Environment.NewLine);
        }
        #endregion

        #region dispose
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is unregistered.
            if (disposing)
            {
                m_Cpu.BaseActions.Events.UnregisterAttributeChanged("WebServerActive", OnAttributeChanged);
                m_Cpu.BaseActions.Events.UnregisterAttributeChanged("IsSessionReadOnly", OnOnlineAttributeChanged);
                UnregisterInterfaceChanges();
            }
        }

        private void UnregisterInterfaceChanges()
        {
            foreach (IConfigObject inter in m_InterfaceList)
            {
                // Nodes are queried again rather than stored, and interfaces without nodes are
                // skipped, following the same conditions as the registration.
                var nodes = NavigationUtilities.GetNodes(inter.ConfigObject, (int)RackInterNodeType.EthernetPort);
                if (nodes.Count > 0)
                {
                    if (m_IsRedundant)
                    {
                        UnRegisterClusterAttributesChange(nodes);
                    }
                    UnregisterInterfaceAttributes(inter, nodes);
                }
            }
        }

        private void UnregisterInterfaceAttributes(IConfigObject inter, IConfigObjectCollection nodes)
        {
            inter.BaseActions.Events.UnregisterAttributeChanged("EnableWebServerAccess4IE", OnAttributeChanged);
            foreach (var node in nodes)
            {
                ((IConfigObject)node).BaseActions.Events.UnregisterAttributeChanged(("NodeIPAddress"), OnAttributeChanged);
            }
        }

        private void UnRegisterClusterAttributesChange(IConfigObjectCollection nodes)
        {
            foreach (var node in nodes)
            {
                ((IConfigObject)node).BaseActions.Events.UnregisterAttributeChanged("NodeClusterUsed", OnNodeClusterUsedAttributeChanged);
                ((IConfigObject)node).BaseActions.Events.UnregisterAttributeChanged("NodeClusterIPAddress", OnNodeClusterIPAddressAttributeChanged);
            }
        }
        #endregion
    }
}
