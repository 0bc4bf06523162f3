/*
 * Wraps one IO device connector core object and writes its LAddressCapabilities attribute through
 * the config object the facade returns for it. The constructor reads once whether the connector is
 * linked to a master system and exposes that as HasIOSystem, which callers pass into the
 * capability calculation before calling SetLaddressCapability.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Represents an IO device that can handle the attribute LAddressCapabilities
    /// </summary>
    internal class IoDeviceConnector : IIoDeviceConnector
    {
        private readonly ICoreObject m_IoDeviceConnector;
        private readonly IHwcnBasicsFacade m_Facade;
        private readonly bool m_HasIOSystem;

        public bool HasIOSystem => m_HasIOSystem;

        public IoDeviceConnector(ICoreObject ioDeviceConnector, IHwcnBasicsFacade facade)
        {
            this.m_IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof(ioDeviceConnector));
            this.m_Facade = facade ?? throw new ArgumentNullException(nameof(facade));
            // This is evaluated only here, so a later change of the master system link is not seen
            // by HasIOSystem.
            m_HasIOSystem = IsConnectedToIOSystem(m_IoDeviceConnector);
        }

        public void SetLaddressCapability(ulong value)
        {
            var configObject = m_Facade.GetConfigObject(m_IoDeviceConnector);
            ulong valueBeforeChange = 0x0;

            AttributeAccessCode accessCodes = new AttributeAccessCode();
            ulong attribValue = configObject.AttributeAccess.GetAnyAttribute<ulong>("LAddressCapabilities", accessCodes, 0);
            if (accessCodes.IsOkay)
            {
                // Only bit 0x4 of the stored value is kept; if the read fails, the old value
                // counts as 0.
                valueBeforeChange = attribValue & s_NonSysRedRelatedFlags;
            }

            // The attribute is created first when the object does not carry it yet, so the set
            // below has a target.
            if (!configObject.AttributeAccess.Attributes.Contains("LAddressCapabilities"))
            {
                configObject.AttributeAccess.AddAnyAttribute("LAddressCapabilities", null, 1UL, false, true);
            }

            // Bit 0x4 always comes from the old value and all other bits from the new one, e.g.
            // old 0x5 with value 0x3 gives 0x4 | 0x3 = 0x7.
            ulong computedValue = value & ~s_NonSysRedRelatedFlags;
            ulong valueToSet = valueBeforeChange | computedValue;

            configObject.AttributeAccess.SetAnyAttribute("LAddressCapabilities", valueToSet);
        }

        private bool IsConnectedToIOSystem(ICoreObject ioConnector)
        {
            if (ioConnector == null)
            {
                return false;
            }

            return ioConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) != null;
        }

        private static ulong s_NonSysRedRelatedFlags = 0x4;
    }
}
