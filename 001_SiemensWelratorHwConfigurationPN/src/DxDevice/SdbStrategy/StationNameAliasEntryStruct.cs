/*
 * Builds one station-name alias entry as bytes. The entry is a 3-byte header holding a 16-bit
 * block length at offset 0 and an 8-bit name length at offset 2, followed by the ASCII alias name
 * and zero padding. Setting AliasName records the name length and adds the padded entry size to
 * BlockLength. ByteArray assembles the header, name and padding again on every read, so AliasName
 * must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
    class StationNameAliasEntryStruct
    {
        string m_AliasName;
        /// <summary>
        /// The header starts zeroed, so BlockLength and AliasNameLength are 0 until AliasName is
        /// assigned.
        /// </summary>
        byte[] m_Header = new byte[3];

        public byte[] ByteArray
        {
            get
            {
                // Encoding.ASCII writes one byte per character and replaces non-ASCII characters
                // with '?', so the name's byte count equals AliasNameLength.
                byte[] aliasNameBytes = System.Text.Encoding.ASCII.GetBytes(m_AliasName);

                List<byte> byteArray = new List<byte>();
                byteArray.AddRange(m_Header);
                byteArray.AddRange(aliasNameBytes);

                // The padding is computed over header plus name, the same total (AliasNameLength +
                // 3) that the AliasName setter pads when it updates BlockLength.
                int alignment = BufferManager.Alignment(byteArray.Count, 8);
                byteArray.AddRange(new byte[alignment]);

                return byteArray.ToArray();
            }
        }

        public int BlockLength
        {
            get
            {
                return BufferManager.Read16(m_Header, 0);
            }
            set
            {
                BufferManager.Write16(m_Header, 0, value);
            }
        }

        public int AliasNameLength
        {
            get
            {
                return BufferManager.Read8(m_Header, 2);
            }
            set
            {
                BufferManager.Write8(m_Header, 2, value);
            }
        }

        public string AliasName
        {
            set
            {
                m_AliasName = value;
                AliasNameLength = m_AliasName.Length;
                int alignment = BufferManager.Alignment(AliasNameLength + 3, 8);
                // This adds to BlockLength instead of assigning it, so any value set earlier is
                // kept, and each further assignment of AliasName adds another padded size.
                BlockLength += AliasNameLength + 3 + alignment;
            }
        }
    }
}
