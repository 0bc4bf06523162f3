using Siemens.Automation.OnlineAccess.OnlineInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.TisServer {
    /// <summary>
    /// Asynchronous access to measurements. Each call reports through its callback and takes a
    /// userTag so a caller can match results to requests.
    /// </summary>
    public interface IMeasurementService {
        /// <summary>
        /// Is called after the initial query or after any change of the list of measurement RIDs.
        /// </summary>
        event MeasurementCallbackHandler MeasurementsChanged;

        void GetMeasurements(MeasurementGetCallbackHandler callback, object userTag);

        void ReadMeasurementData(uint measurementRid, MeasurementReadDataCallbackHandler callback, object userTag);

        /// <summary>
        /// Deletion is the only call that takes an explicit connection.
        /// </summary>
        void DeleteMeasurements(IConnection connection, IEnumerable<uint> measurementRids, MeasurementDeleteCallbackHandler callback, object userTag);
    }
}
