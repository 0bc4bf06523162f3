/*
 * Takes the decentral interface of each headmodule in a station and recomputes
 * LAddressCapabilities for every IO device connector on it. The value combines the level given to
 * the constructor with each connector's own HasIOSystem flag. SetLaddressCapability then keeps bit
 * 0x4 of the stored value.
 */
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Handles the L-Address capabilities according to IOCRs.
    /// </summary>
    internal class LaddressCapabilityHandler : ILaddressCapabilityHandler
    {
        private readonly IDecentralStation m_Station;
        private readonly RedundancyLevel m_RedLevel;

        /// <summary>
        /// Ctor of the <see cref="LaddressCapabilityHandler"/> class 
        /// </summary>
        public LaddressCapabilityHandler(IDecentralStation station, RedundancyLevel redLevel)
        {
            this.m_Station = station ?? throw new ArgumentNullException(nameof(station));
            this.m_RedLevel = redLevel;
        }

        public void AdaptLaddrCapabilities()
        {
            // A station without a headmodule collection leaves every connector unchanged.
            if (m_Station.DecentralHeadmodules == null)
            {
                return;
            }

            ILAddressCapabilityCalculator calculator = new LAddressCapabilityCalculator();

            var interfaces = m_Station.DecentralHeadmodules.Select(h => h.DecentralInterface);
            foreach (var decentralInterface in interfaces)
            {
                // Skips headmodules that have no decentral interface (null) as well as interfaces
                // without a connector collection.
                if (decentralInterface?.IODeviceConnectors == null)
                {
                    continue;
                }

                foreach (var ioDeviceConnector in decentralInterface.IODeviceConnectors)
                {
                    // Each connector gets its own value, e.g. under R1 a connector with an IO
                    // system gets 0x3 and one without gets 0x1.
                    ulong value = calculator.GetLAddressCapabilityValue(ioDeviceConnector.HasIOSystem, m_RedLevel);
                    ioDeviceConnector.SetLaddressCapability(value);
                }
            }
        }
    }
}
