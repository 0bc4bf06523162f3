/*
 * Pairs the online F-source and F-destination addresses, and in the second constructor the online
 * F-parameter CRC, taken from a parser, with offline values the caller supplies. The first
 * constructor leaves both CRC properties at their default of 0.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords
{
    public class FParameterData : IFParameterData
    {
        public ushort OnlineFSourceAddress
        {
            get;
            private set;
        }

        public ushort OfflineFSourceAddress
        {
            get;
            private set;
        }

        public ushort OnlineFDestinationAddress
        {
            get;
            private set;
        }

        public ushort OfflineFDestinationAddress
        {
            get;
            private set;
        }

        public uint OnlineFParCrc
        {
            get;
            private set;
        }

        public uint OfflineFParCrc
        {
            get;
            private set;
        }

        public FParameterData(IFParameterDataRecordParser fParameterDataRecordParser, ushort offlineFSourceAddress, ushort offlineFDestinationAddress)
        {
            // Both address getters can throw for a short record. Any exception is rethrown as
            // FAL_Exception, with the original kept as the inner exception.
            try
            {
                OnlineFSourceAddress = fParameterDataRecordParser.OnlineFSourceAddress;
                OfflineFSourceAddress = offlineFSourceAddress;
                OnlineFDestinationAddress = fParameterDataRecordParser.OnlineFDestinationAddress;
                OfflineFDestinationAddress = offlineFDestinationAddress;
            }
            catch (Exception e)
            {
                throw new FAL_Exception("invalid data provided", e);
            }
        }

        public FParameterData(
            IFParameterDataRecordParser fParameterDataRecordParser,
            ushort offlineFSourceAddress,
            ushort offlineFDestinationAddress,
            uint offlineFParCrc)
        {
            // The addresses are read before the CRC, so an address failure means the CRC is never
            // read. With FParameterDataRecordParser, reading the CRC indexes byte 1 directly. A
            // record under 2 bytes therefore throws ArgumentOutOfRangeException before any length
            // check, and this catch turns that into FAL_Exception as well.
            try
            {
                OnlineFSourceAddress = fParameterDataRecordParser.OnlineFSourceAddress;
                OfflineFSourceAddress = offlineFSourceAddress;
                OnlineFDestinationAddress = fParameterDataRecordParser.OnlineFDestinationAddress;
                OfflineFDestinationAddress = offlineFDestinationAddress;
                OnlineFParCrc = fParameterDataRecordParser.OnlineFParCrc;
                OfflineFParCrc = offlineFParCrc;
            }
            catch (Exception e)
            {
                throw new FAL_Exception("invalid data provided", e);
            }
        }
    }
}
