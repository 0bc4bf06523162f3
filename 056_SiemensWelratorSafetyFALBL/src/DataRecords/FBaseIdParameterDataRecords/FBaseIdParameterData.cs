/*
 * Pairs the online base id and its CRC, read from a parser over the device record, with offline
 * values supplied by the caller. The result can then be compared.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords
{
    public class FBaseIdParameterData : IFBaseIdParameterData
    {
        public long OnlineFBaseId
        {
            get;
            private set;
        }

        public long OfflineFBaseId
        {
            get;
            private set;
        }

        public uint OnlineFBaseIdCrc
        {
            get;
            private set;
        }

        public uint OfflineFBaseIdCrc
        {
            get;
            private set;
        }

        public FBaseIdParameterData(
            IFBaseIdParameterDataRecordParser fBaseIdParameterDataRecordParser,
            long offlineFBaseId,
            uint offlineFBaseIdCrc)
        {
            // The parser getters run here, so a record that is too short fails during
            // construction. Any exception, including a NullReferenceException from a null parser,
            // is rethrown as FAL_Exception with the cause kept as the inner exception.
            try
            {
                OnlineFBaseId = fBaseIdParameterDataRecordParser.OnlineFBaseId;
                OfflineFBaseId = offlineFBaseId;
                OnlineFBaseIdCrc = fBaseIdParameterDataRecordParser.OnlineFBaseIdCrc;
                OfflineFBaseIdCrc = offlineFBaseIdCrc;
            }
            catch (Exception e)
            {
                throw new FAL_Exception("invalid data provided", e);
            }
        }
    }
}
