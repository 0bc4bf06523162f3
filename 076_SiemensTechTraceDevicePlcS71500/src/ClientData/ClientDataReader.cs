using System;
using System.Text;

namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// Reads the client data a trace job or measurement carries on the device, as a client data provider wrote it:
    /// one byte of job kind (<see cref="ClientDataType"/>), then the ident manager's xml of the signals' tags and the
    /// device configuration's xml, each as a four-byte little-endian length and UTF-8 text.
    /// </summary>
    internal sealed class ClientDataReader
    {
        public ClientDataReader(byte[] clientData)
        {
            byte[] data = clientData ?? new byte[0];
            ClientDataLength = (uint)data.Length;
            if (data.Length == 0)
            {
                return;
            }

            JobKind = (ClientDataType)data[0];
            int offset = 1;
            IdentManagerData = ReadText(data, ref offset);
            DeviceInformation = ReadText(data, ref offset);
        }

        /// <summary>The length of the client data in bytes (0: the job has none).</summary>
        public uint ClientDataLength { get; }

        /// <summary>The kind of job the client data was written for; null when there is none.</summary>
        public ClientDataType? JobKind { get; }

        /// <summary>The ident manager's xml of the tags the signals name (null: none written).</summary>
        public string IdentManagerData { get; }

        /// <summary>The device configuration's xml (null: none written).</summary>
        public string DeviceInformation { get; }

        private static string ReadText(byte[] data, ref int offset)
        {
            if (offset + 4 > data.Length)
            {
                return null;
            }

            int length = BitConverter.ToInt32(data, offset);
            offset += 4;
            if (length < 0 || offset + length > data.Length)
            {
                throw new FormatException("The client data is shorter than the lengths it holds.");
            }

            string text = Encoding.UTF8.GetString(data, offset, length);
            offset += length;
            return text;
        }
    }
}
