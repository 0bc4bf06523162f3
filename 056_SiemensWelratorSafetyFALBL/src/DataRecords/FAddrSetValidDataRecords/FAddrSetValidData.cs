/*
 * Holds the addresses, session id, module position and base id that go into a set-valid record.
 * The constructor is the only place these values are assigned, because every setter is private.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public class FAddrSetValidData : IFAddrSetValidData
    {
        public string BackplaneBusMasterSerialNumber
        {
            get;
            private set;
        }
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
        public byte BackplaneBusAddress
        {
            get;
            private set;
        }
        public uint SessionId
        {
            get;
            private set;
        }
        public byte FModuleIndex
        {
            get;
            private set;
        }
        public byte NumberOfAllFModules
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
        /// Each argument is copied unchanged into its property. Nothing is checked for range or
        /// null.
        /// </summary>
        public FAddrSetValidData(
            string deviceSerialNumber,
            ushort fSourceAddress,
            ushort fDestinationAddress,
            byte backplaneBusAddress,
            uint sessionId,
            byte fModuleIndex,
            byte numberOfAllFModules,
            long baseId
            )
        {
            // The deviceSerialNumber parameter is stored under the name
            // BackplaneBusMasterSerialNumber, with no conversion, so a null string is kept as it
            // is.
            BackplaneBusMasterSerialNumber = deviceSerialNumber;
            FSourceAddress = fSourceAddress;
            FDestinationAddress = fDestinationAddress;
            BackplaneBusAddress = backplaneBusAddress;
            SessionId = sessionId;
            FModuleIndex = fModuleIndex;
            NumberOfAllFModules = numberOfAllFModules;
            BaseId = baseId;
        }
    }
}
