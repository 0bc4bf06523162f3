/*
 * Holds the source and destination addresses, master serial number, session id and base id for a
 * start-timer record, set once by the constructor. Unlike FAddrSetValidData, it carries no
 * backplane bus address, module index or module count.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public class FAddrStartTimerData : IFAddrStartTimerData
    {
        public ushort FSourceAddress
        {
            get;
            private set;
        }

        public ushort FDestinationAddress
        {
            get;
            private set;
        }

        public string BackplaneBusMasterSerialNumber
        {
            get;
            private set;
        }

        public uint SessionId
        {
            get;
            private set;
        }

        public long BaseId
        {
            get;
            private set;
        }

        /// <summary>
        /// Values are stored as given, with no validation or null checks.
        /// </summary>
        public FAddrStartTimerData(ushort fSourceAddress, ushort fDestinationAddress, string backplaneBusMasterSerialNumber, uint sessionId, long baseId)
        {
            FSourceAddress = fSourceAddress;
            FDestinationAddress = fDestinationAddress;
            BackplaneBusMasterSerialNumber = backplaneBusMasterSerialNumber;
            SessionId = sessionId;
            BaseId = baseId;
        }
    }
}
