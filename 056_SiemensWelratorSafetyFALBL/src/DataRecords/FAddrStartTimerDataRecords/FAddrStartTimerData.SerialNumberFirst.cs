namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    using System;
    using Implementations;

    /// <summary>
    /// CV1 serial number max lenght is 16
    /// CV2 serial number max lenght is 24
    /// CV3 serial number max lenght is 24
    /// </summary>
    public class FAddrStartTimerData : IFAddrStartTimerData
    {
        /// <summary>
        /// Serial number of the station (Station serial number)
        /// </summary>
        public string BackplaneBusMasterSerialNumber { get; private set; }

        /// <summary>
        /// F-source address, unambiguous F address in the entire network
        /// </summary>
        public UInt16 FSourceAddress { get; private set; }

        /// <summary>
        /// F destination address, unambiguous F address in the entire network
        /// </summary>
        public UInt16 FDestinationAddress { get; private set; }

        /// <summary>
        /// Unique session ID
        /// </summary>
        public UInt32 SessionId { get; private set; }

        /// <summary>
        /// Base ID that is valid for all F-modules
        /// </summary>
        public Int64 BaseId { get; private set; }

        /// <summary>
        /// Values are stored unchecked. The serial number length is enforced only when the record
        /// is built, if at all.
        /// </summary>
        public FAddrStartTimerData(string backplaneBusMasterSerialNumber, 
                                   UInt16 fSourceAddress, 
                                   UInt16 fDestinationAddress, 
                                   UInt32 sessionId, 
                                   Int64 baseId)
        {
            this.BackplaneBusMasterSerialNumber = backplaneBusMasterSerialNumber;
            this.FSourceAddress = fSourceAddress;
            this.FDestinationAddress = fDestinationAddress;
            this.SessionId = sessionId;
            this.BaseId = baseId;
        }
    }
}
