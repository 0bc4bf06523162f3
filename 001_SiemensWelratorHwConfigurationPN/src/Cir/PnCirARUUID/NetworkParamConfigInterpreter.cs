/*
 * Takes three network parameter records from the first network-parameters element of a device and
 * returns their bytes in a fixed order as discriminator data; they add nothing to the config id.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    public class NetworkParamConfigInterpreter : IAsomInterpreter
    {
        private byte[] m_NameOfStation;
        private byte[] m_IPSuite;
        private byte[] m_IPAddressValidation;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkParamConfigInterpreter"/> class.
        /// </summary>
        /// <param name="aoDevice">The device object.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="aoDevice"/> is null.</exception>
        public NetworkParamConfigInterpreter(IAdapterObject aoDevice)
        {
            if (aoDevice == null)
            {
                throw new ArgumentNullException(nameof(aoDevice), "The adapter object cannot be null.");
            }

            // First throws if no element has IsNetworkParameters set, and each indexer below
            // throws if its record is absent, so all three records are required.
            var networkParamDatarecords = aoDevice.Elements.First(x => x.IsNetworkParameters)
                .GetDataRecords("NetworkParamConfig").ToDictionary(x => x.Key, x => x.Value);
            // ToArray stores a separate array, read once here at construction.
            m_NameOfStation = networkParamDatarecords[4099u].ToArray();
            m_IPSuite = networkParamDatarecords[4096u].ToArray();
            m_IPAddressValidation = networkParamDatarecords[4103u].ToArray();
        }

        public byte[] GetBytes()
        {
            return new byte[][] { m_NameOfStation, m_IPSuite, m_IPAddressValidation }.ToByteArray();
        }

        public byte[] GetConfigIdBytes()
        {
            return Array.Empty<byte>(); ;
        }

        public byte[] GetDiscriminatorBytes()
        {
            return GetBytes();
        }
    }
}
