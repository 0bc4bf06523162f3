using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    /// <summary>
    /// The ASOM interpreters of an IO device's adapter model (its IO device parameters, its network parameters
    /// and the data records of its modules), whose bytes make the configuration id and the discriminator of the
    /// device's AR UUID.
    /// </summary>
    internal class AsomInterpreterCollector
    {
        private readonly IList<IAsomInterpreter> m_Interpreters;

        public AsomInterpreterCollector(IAdapterObject device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            var ioDevParameters = new IoDevParamConfigInterpreter(device);
            ArType = ioDevParameters.ArType;
            m_Interpreters = new List<IAsomInterpreter>
            {
                ioDevParameters,
                new NetworkParamConfigInterpreter(device),
                new DataRecordsConfInterpreter(device, ArType, ioDevParameters.CiRSupported)
            };
        }

        /// <summary>The type of the device's AR (32: a redundant AR).</summary>
        public int ArType { get; }

        /// <summary>The bytes of the configuration id part, of all interpreters in order.</summary>
        public byte[] GetBytes()
        {
            return m_Interpreters.SelectMany(i => i.GetConfigIdBytes()).ToArray();
        }

        /// <summary>The bytes of the discriminator part, of all interpreters in order.</summary>
        public byte[] GetDiscriminatorBytes()
        {
            return m_Interpreters.SelectMany(i => i.GetDiscriminatorBytes()).ToArray();
        }
    }
}
