using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    /// <summary>
    /// Collects all configured data records of one submodule whose records cannot be changed in run (an
    /// interface's or an IO submodule's of a lean module), in ascending record index, for the identifier hash:
    /// any change of such a record changes the identifier.
    /// </summary>
    public class NotModifiableDataRecordsConfInterpreter : IAsomInterpreter
    {
        private readonly IAdapterObject m_AoSubmodule;

        public NotModifiableDataRecordsConfInterpreter(IAdapterObject aoSubmodule)
        {
            m_AoSubmodule = aoSubmodule ?? throw new ArgumentNullException(nameof(aoSubmodule));
        }

        public byte[] GetBytes()
        {
            return m_AoSubmodule.GetDataRecords("DataRecordsConf")
                .OrderBy(record => record.Key)
                .Where(record => record.Value != null)
                .SelectMany(record => record.Value)
                .ToArray();
        }

        public byte[] GetConfigIdBytes()
        {
            // The records belong to the configuration itself: they make up the configuration-id part.
            return GetBytes();
        }

        public byte[] GetDiscriminatorBytes()
        {
            return Array.Empty<byte>();
        }
    }
}
