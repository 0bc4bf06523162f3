// Stands in for a device: a station on the backplane bus with its safety modules, as the online
// access of the framework reaches it. It answers reads with the data records it holds, by slot and
// record index, and keeps every record written to it; it has no other behaviour.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devices
{
    public class SafetyModuleDevice
    {
        /// <summary>
        /// The station answers with its identification record (I&amp;M0, index 0xAFF0) on slot 0:
        /// block type 0x0020, block length 0x0038, version 1.0, the serial number at offset 28.
        /// </summary>
        public SafetyModuleDevice(string serialNumber)
        {
            List<byte> identification = new List<byte> { 0x00, 0x20, 0x00, 0x38, 0x01, 0x00 };
            identification.AddRange(new byte[22]);
            identification.AddRange(Encoding.ASCII.GetBytes(serialNumber.PadRight(16).Substring(0, 16)));
            identification.AddRange(new byte[16]);
            Records[(0, 0xAFF0)] = identification;
        }

        /// <summary>The records the device answers with, by slot and record index.</summary>
        public IDictionary<(byte Slot, int Index), List<byte>> Records { get; } = new Dictionary<(byte Slot, int Index), List<byte>>();

        /// <summary>The records written to the device, in order.</summary>
        public IList<(byte Slot, int Index, List<byte> Record)> Written { get; } = new List<(byte Slot, int Index, List<byte> Record)>();

        public bool ReadDataRecord(byte slot, int index, out List<byte> dataRecord)
        {
            lock (Records)
            {
                bool found = Records.TryGetValue((slot, index), out List<byte> record);
                dataRecord = found ? record.ToList() : null;
                return found;
            }
        }

        public bool WriteDataRecord(byte slot, int index, List<byte> dataRecord)
        {
            lock (Written)
            {
                Written.Add((slot, index, dataRecord.ToList()));
                return true;
            }
        }
    }
}
