/*
 * Collects bytes in data while it builds a hex dump of them in DebugOutput. Each Add method
 * appends its bytes in call order, and every dump line begins with the four-hex-digit offset that
 * data had before those bytes. Integers are written little-endian. Strings and blobs are dumped 8
 * bytes per row, and the description appears only on the first row.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    internal class OctetStream
    {
        /// <summary>
        /// Public and mutable: callers read the finished bytes from here, and any direct change
        /// here is not reflected in DebugOutput.
        /// </summary>
        public List<byte> data;
        public string DebugOutput;

        public OctetStream()
        {
            data = new List<byte>();
            DebugOutput = "";
        }

        public void AddString(String s, String description)
        {
            // Rounds up to full 8-byte rows, for example length 10 gives 2 rows. Length 0 gives 0
            // rows, so nothing is added, not even the description.
            int fill = (s.Length + 8 - 1) / 8;
            for (int j = 0; j < fill; j++)
            {
                DebugOutput += data.Count.ToString("X04") + "|";
                for (int i = 0; i < 8; i++)
                {
                    int idx = j * 8 + i;
                    if (idx < s.Length)
                    {
                        // Only the low 8 bits of each char are kept, so characters above 0xFF lose
                        // their high byte.
                        byte bValue = (byte)s[idx];
                        data.Add(bValue);
                        DebugOutput += " " + bValue.ToString("X02");
                    }
                    else
                    {
                        // Only the first row is padded so that its description lines up; later,
                        // shorter rows get no padding.
                        if (j == 0)
                            DebugOutput += "   ";
                    }
                }
                if (j == 0)
                    DebugOutput += " " + description;
                DebugOutput += Environment.NewLine;
            }
        }

        public void AddBlob(byte[] blob, String description)
        {
            // Same row layout as AddString, with the bytes taken unchanged.
            int fill = (blob.Length + 8 - 1) / 8;
            for (int j = 0; j < fill; j++)
            {
                DebugOutput += data.Count.ToString("X04") + "|";
                for (int i = 0; i < 8; i++)
                {
                    int idx = j * 8 + i;
                    if (idx < blob.Length)
                    {
                        byte bValue = blob[idx];
                        data.Add(bValue);
                        DebugOutput += " " + bValue.ToString("X02");
                    }
                    else
                    {
                        if (j == 0)
                            DebugOutput += "   ";
                    }
                }
                if (j == 0)
                    DebugOutput += " " + description;
                DebugOutput += Environment.NewLine;
            }
        }

        public void AddByte(byte u, String description)
        {
            DebugOutput += data.Count.ToString("X04") + "| " + u.ToString("X02") + "                      " + description + Environment.NewLine;
            data.Add(u);
        }

        public void AddWordLE(UInt16 u, String description)
        {
            // Example: 0x1234 is stored as 34 12.
            byte lo = (byte)(u >> 0);
            byte hi = (byte)(u >> 8);
            DebugOutput += data.Count.ToString("X04") + "| " + lo.ToString("X02") + " " + hi.ToString("X02") + "                   " + description + Environment.NewLine;
            data.Add(lo);
            data.Add(hi);
        }

        public void AddDWordLE(UInt32 u, String description)
        {
            // Example: 0x12345678 is stored as 78 56 34 12.
            byte lo = (byte)(u >> 0);
            byte mid2 = (byte)(u >> 8);
            byte mid1 = (byte)(u >> 16);
            byte hi = (byte)(u >> 24);
            DebugOutput += data.Count.ToString("X04") + "| " + lo.ToString("X02") + " " + mid2.ToString("X02") + " " + mid1.ToString("X02") + " " + hi.ToString("X02") + "             " + description + Environment.NewLine;
            data.Add(lo);
            data.Add(mid2);
            data.Add(mid1);
            data.Add(hi);
        }
    }
}
