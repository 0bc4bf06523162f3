using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreIntegration
{
    /// <summary>
    /// A client registered with the in-memory data store: its id (0 means none) and the operation run when
    /// the sinks are notified.
    /// </summary>
    public struct DataStoreRegistrationData
    {
        public DataStoreRegistrationData(uint id, Action<DataStoreRegistrationData> operation)
        {
            ID = id;
            Operation = operation;
        }

        public uint ID { get; }

        public Action<DataStoreRegistrationData> Operation { get; }
    }
}
