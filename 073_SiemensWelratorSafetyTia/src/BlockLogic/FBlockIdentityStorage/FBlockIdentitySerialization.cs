/*
 * Converts an FBlockIdentity to and from a fixed 20-byte stream of five big-endian 32-bit
 * integers, in the order version, role, origin, group and block name. Serializing clears the
 * shared buffer and appends each field through AddInt. Deserializing checks the length, copies the
 * input into the same buffer and reads each integer back at its fixed offset. Both directions work
 * on m_ByteStream, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal class FBlockIdentitySerialization : IFBlockIdentitySerialization
    {
        /// <summary>
        /// Five integers of four bytes each.
        /// </summary>
        private const int SerializedByteStreamCount = 20;

        /// <summary>
        /// Byte offset of each field within the stream; each is four past the previous one.
        /// </summary>
        private const int VersionOffset = 0;
        private const int RoleOffset = 4;
        private const int OriginOffset = 8;
        private const int GroupOffset = 12;
        private const int NameOffset = 16;

        /// <summary>
        /// Shift amounts that move each byte of an int into the lowest eight bits, from lowest byte
        /// to highest.
        /// </summary>
        private const int LowLowByte = 0;
        private const int LowHighByte = 8;
        private const int HighLowByte = 16;
        private const int HighHighByte = 24;

        /// <summary>
        /// Position of each byte within its four-byte field. The highest byte sits at position 0,
        /// which makes the layout big-endian.
        /// </summary>
        private const int LowLowByteOffset = 3;

        private const int LowHighByteOffset = 2;

        private const int HighLowByteOffset = 1;

        private const int HighHighByteOffset = 0;

        /// <summary>
        /// Working buffer shared by both directions. It is replaced on every serialize and
        /// deserialize call.
        /// </summary>
        private List<byte> m_ByteStream;

        public IList<byte> SerializeToByteStream(FBlockIdentity fBlockIdentity)
        {
            if (fBlockIdentity == null)
            {
                throw new ArgumentNullException(nameof(fBlockIdentity));
            }

            m_ByteStream = new List<byte>();

            // The write order here must match the offsets above, or deserialization reads fields
            // into the wrong members.
            AddInt(fBlockIdentity.Version);
            AddInt((int) fBlockIdentity.Role);
            AddInt((int) fBlockIdentity.Origin);
            AddInt((int) fBlockIdentity.Group);
            AddInt((int) fBlockIdentity.BlockName);

            return m_ByteStream;
        }

        /// <summary>
        /// Appends the value most significant byte first; the byte cast keeps only the low eight
        /// bits after each shift. Example: 0x01020304 appends 01, 02, 03, 04, and a negative value
        /// is written in two's complement.
        /// </summary>
        private void AddInt(int value)
        {
            m_ByteStream.Add((byte) (value >> HighHighByte));
            m_ByteStream.Add((byte) (value >> HighLowByte));
            m_ByteStream.Add((byte) (value >> LowHighByte));
            m_ByteStream.Add((byte) value);
        }

        public FBlockIdentity SerializeFromByteStream(IList<byte> byteStream)
        {
            CheckInputStream(byteStream);
            Initialize(byteStream);

            // The constructor takes the version last, although the version comes first in the byte
            // stream.
            return new FBlockIdentity(GetRoleValue(), GetOriginValue(), GetGroupValue(), GetNameValue(),
                GetVersionValue());
        }

        private static void CheckInputStream(IList<byte> byteStream)
        {
            if (byteStream == null)
            {
                throw new ArgumentNullException(nameof(byteStream));
            }

            // Any other length is rejected before reading, so every index GetInt uses, up to 19,
            // is in range.
            if (byteStream.Count != SerializedByteStreamCount)
            {
                throw new InvalidOperationException("(byteStream.Count = " + byteStream.Count + ") != " +
                                                    SerializedByteStreamCount);
            }
        }

        /// <summary>
        /// Copies the input so that later changes to the caller's list cannot affect the values
        /// being read.
        /// </summary>
        private void Initialize(IList<byte> byteStream)
        {
            m_ByteStream = new List<byte>(byteStream);
        }

        private int GetVersionValue()
        {
            return GetInt(VersionOffset);
        }

        private BlockName GetNameValue()
        {
            return (BlockName) GetInt(NameOffset);
        }

        private BlockGroup GetGroupValue()
        {
            return (BlockGroup) GetInt(GroupOffset);
        }

        private BlockOrigin GetOriginValue()
        {
            return (BlockOrigin) GetInt(OriginOffset);
        }

        private BlockMainRole GetRoleValue()
        {
            return (BlockMainRole) GetInt(RoleOffset);
        }

        /// <summary>
        /// Rebuilds a big-endian int from the four bytes starting at offset; each byte widens to
        /// int before shifting. Example: bytes 00 00 01 02 at offset 4 give a role value of 258.
        /// </summary>
        private int GetInt(int offset)
        {
            return (m_ByteStream[offset + HighHighByteOffset] << HighHighByte) |
                   (m_ByteStream[offset + HighLowByteOffset] << HighLowByte) |
                   (m_ByteStream[offset + LowHighByteOffset] << LowHighByte) |
                   m_ByteStream[offset + LowLowByteOffset];
        }
    }
}
