/*
 * Data contract describing a device by eight identifying strings, with a labelled multi-line text
 * form.
 */
using System.Runtime.Serialization;

namespace TransferClientLib
{
    [DataContract]
    public class DeviceInfo
    {
        [DataMember(Name = "DeviceName")]
        public string DeviceName { get; set; }

        [DataMember(Name = "Vendor")]
        public string Vendor { get; set; }

        [DataMember(Name = "Factory")]
        public string Factory { get; set; }

        [DataMember(Name = "Serial")]
        public string Serial { get; set; }

        [DataMember(Name = "MLFB")]
        public string MLFB { get; set; }

        /// <summary>
        /// The wire name MAC_Addr differs from the property name, so serialized data uses MAC_Addr.
        /// </summary>
        [DataMember(Name = "MAC_Addr")]
        public string MACAddress { get; set; }

        /// <summary>
        /// Likewise, ReleaseNo on the wire maps to ReleaseNumber.
        /// </summary>
        [DataMember(Name = "ReleaseNo")]
        public string ReleaseNumber { get; set; }

        [DataMember(Name = "BuildDate")]
        public string BuildDate { get; set; }

        public override string ToString()
        {
            // Joins one labelled line per field with CRLF; a null field leaves its label with
            // nothing after it.
            return "Device Name: " + DeviceName + "\r\n" + "Vendor: " + Vendor + "\r\n" + "Factory: " + Factory + "\r\n" +
                "Serial: " + Serial + "\r\n" + "MLFB: " + MLFB + "\r\n" + "MAC Address: " + MACAddress + "\r\n" +
                "Release Number: " + ReleaseNumber + "\r\n" + "Build Date: " + BuildDate;
        }
    }
}
