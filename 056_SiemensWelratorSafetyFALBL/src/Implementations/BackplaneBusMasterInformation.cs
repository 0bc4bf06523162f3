/*
 * Holds the backplane bus master's serial number. Only the internal constructor sets it, and it is
 * read through SerialNumber.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class BackplaneBusMasterInformation : IBackplaneBusMasterInformation
    {
        public string SerialNumber { get; private set; }

        internal BackplaneBusMasterInformation(string serialNumber)
        {
            SerialNumber = serialNumber;
        }
    }
}
