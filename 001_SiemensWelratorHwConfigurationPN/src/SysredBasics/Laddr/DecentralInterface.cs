using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Represents a decentral interface that can have IO devices and is owned by a headmodule (Welrator or 3rd party)
    /// </summary>
    internal class DecentralInterface : IDecentralInterface
    {
        private IEnumerable<IIoDeviceConnector> m_IoDeviceConnectors;
        private readonly ICoreObject m_DecentralInterface;

        /// <summary>
        /// Gets the IO devices connectors
        /// </summary>
        public IEnumerable<IIoDeviceConnector> IODeviceConnectors
        {
            get
            {
                // The query is stored unevaluated, so each enumeration builds new
                // IoDeviceConnector objects and re-reads the IO devices.
                if (m_IoDeviceConnectors == null)
                {
                    // Each connector works out its IO system state in its constructor, so that
                    // state is taken when the sequence is enumerated.
                    m_IoDeviceConnectors = m_DecentralInterface.GetIODevices().Select(x => new IoDeviceConnector(x, x.LoadHwcnBasicsFacadeDlc()));
                }

                return m_IoDeviceConnectors;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="decentralInterface">The decentral interface core object</param>
        public DecentralInterface(ICoreObject decentralInterface)
        {
            this.m_DecentralInterface = decentralInterface ?? throw new ArgumentNullException(nameof(decentralInterface));
        }
    }
}
