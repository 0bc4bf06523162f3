/*
 * Packs cross-reference location data into Binary values and reads it back. Every location layout
 * written here, except the one from ToBinaryRefId, begins with two Int32 values, a net id and a
 * uid. The short form adds an Int16 object type, for exactly NetId_UId_Size bytes. The longer
 * forms add a one-byte path count, the path ids as Int32 values, and then either a zero UInt16 or
 * caller-supplied index bytes. HasIdPathEncoded tells the forms apart by length alone, and
 * GetEncodedIndexInformationBinary uses it to decide whether a path and index information follow
 * the two leading ids.
 */
using System;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    public class LocationConverter
    {
        /// <summary>
        /// This is the length of ToBinaryNetUid output; any location longer than this is taken to
        /// carry a member id path.
        /// </summary>
        private const Int32 NetId_UId_Size = 10; // int32 + int32 + int16
        public static Binary ToBinaryNetUid(Int32 netId, Int32 uId, XRefObjectType referenceXRefObjectType)
        {
            IBinaryWriter writeableBytes = Binary.CreateWriter();
            writeableBytes.AppendInt32(netId);
            writeableBytes.AppendInt32(uId);
            // The object type is written as two bytes, so the result is always 4 + 4 + 2 = 10
            // bytes.
            writeableBytes.AppendInt16((Int16)referenceXRefObjectType);

            return writeableBytes.ToBinary();
        }

        /// <summary>
        /// Writes only the path, with no count or prefix; each uint goes out through an int cast,
        /// and BinaryToMemberPath reverses it. For example, path {5, 9} gives 8 bytes.
        /// </summary>
        public static Binary ToBinaryMemberIdPath(ArrayOfUInt memberIdPath)
        {
            uint[] memberIdPathArray = memberIdPath.ToArray();
            IBinaryWriter writeableBytes = Binary.CreateWriter();
            for (int i = 0; i < memberIdPathArray.Length; ++i)
            {
                writeableBytes.AppendInt32((int)memberIdPathArray[i]);
            }
            return writeableBytes.ToBinary();
        }

        public static Binary ToBinaryNetIdUidAndMemberIdPath(Int32 netId, Int32 uId, ArrayOfUInt memberIdPath)
        {
            IBinaryWriter writeableBytes = Binary.CreateWriter();
            writeableBytes.AppendInt32(netId);
            writeableBytes.AppendInt32(uId);
            uint[] memberIdPathArray = memberIdPath.ToArray();

            // The count is written as one byte, so a reader knows how many Int32 ids follow;
            // GetEncodedIndexInformationBinary reads it back with ReadByte.
            writeableBytes.AppendByte((byte)memberIdPathArray.Length);
            for (int i = 0; i < memberIdPathArray.Length; ++i)
            {
                writeableBytes.AppendInt32((int)memberIdPathArray[i]);
            }
            // Two zero bytes close the layout. For path {3, 7} the total is 4 + 4 + 1 + 8 + 2 = 19
            // bytes, and even an empty path gives 11 bytes, so HasIdPathEncoded is true for every
            // output of this method.
            writeableBytes.AppendUInt16(0);
            return writeableBytes.ToBinary();
        }

        /// <summary>
        /// Same layout as ToBinaryNetIdUidAndMemberIdPath, except that the caller's index bytes
        /// take the place of the two-byte zero trailer.
        /// </summary>
        public static Binary ToBinaryNetIdUidMemberIdPathAndIndexInformation(Int32 netId, Int32 uId, ArrayOfUInt memberIdPath, Binary indexInformation)
        {
            IBinaryWriter writeableBytes = Binary.CreateWriter();
            writeableBytes.AppendInt32(netId);
            writeableBytes.AppendInt32(uId);
            var memberIdPathArray = memberIdPath.ToArray();

            writeableBytes.AppendByte((byte)memberIdPathArray.Length);
            for (int i = 0; i < memberIdPathArray.Length; ++i)
            {
                writeableBytes.AppendInt32((int)memberIdPathArray[i]);
            }
            writeableBytes.AppendBytes(indexInformation.Bytes);

            return writeableBytes.ToBinary();
        }

        /// <summary>
        /// The result is a 4-byte location, shorter than NetId_UId_Size, so HasIdPathEncoded
        /// reports false for it.
        /// </summary>
        public static Binary ToBinaryRefId(Int32 refId)
        {
            IBinaryWriter writeableBytes = Binary.CreateWriter();
            writeableBytes.AppendInt32(refId);
            return writeableBytes.ToBinary();
        }

        public static void BinaryToNetIdUId(Binary location, out Int32 netId, out Int32 uId)
        {
            IBinaryReader readableBytes = location.CreateReader();
            netId = readableBytes.ReadInt32();
            uId = readableBytes.ReadInt32();
        }

        public static uint[] BinaryToMemberPath(Binary subObject)
        {
            IBinaryReader readableBytes = subObject.CreateReader();
            // Integer division sets the entry count: 12 bytes give 3 ids, and 14 bytes also give
            // 3, with the last two bytes left unread.
            uint[] size = new uint[subObject.Bytes.Length / 4];
            for (int i = 0; i < size.Length; ++i)
            {
                size[i] = (uint)readableBytes.ReadInt32();
            }
            return size;
        }

        public static Binary GetEncodedIndexInformationBinary(IXRefHierarchyObject hierarchyObject, out uint[] memberPath)
        {
            if (hierarchyObject == null)
            {
                throw new System.ArgumentNullException("hierarchyObject");
            }

            // The path first comes from the hierarchy object's sub-object. It is returned
            // unchanged when the location is empty or carries no encoded path.
            memberPath = XRefBrowsableUtil.ConvertIdPath(hierarchyObject.GetSubObject());

            if (memberPath == null)
            {
                throw new System.ArgumentNullException("memberPath");
            }

            var storedLocation = hierarchyObject.GetLocation();
            if (storedLocation == Binary.Empty)
            {
                return Binary.Empty;
            }

            var readableBytes = storedLocation.CreateReader();
            // The net id and uid are read only to move the reader past them.
            readableBytes.ReadInt32();
            readableBytes.ReadInt32();

            var encodedIndexInformation = Binary.Empty;
            // Only locations longer than 10 bytes are parsed further; a 10-byte ToBinaryNetUid
            // location returns Empty with the sub-object path.
            if (HasIdPathEncoded(storedLocation))
            {
                var memberPathLength = readableBytes.ReadByte();
                memberPath = new uint[memberPathLength];
                for (int i = 0; i < memberPathLength; ++i)
                {
                    try
                    {
                        // If the read fails, Empty is returned and memberPath keeps the new array,
                        // holding the ids read so far and zeros after them.
                        memberPath[i] = (uint)readableBytes.ReadInt32();
                    }
                    catch (InvalidOperationException)
                    {
                        return Binary.Empty;
                    }
                }

                // Whatever ReadBytes yields after the path becomes the index information.
                encodedIndexInformation = new Binary(readableBytes.ReadBytes());
            }

            return encodedIndexInformation;
        }

        public static bool HasIdPathEncoded(Binary location)
        {
            return location.Bytes.Count() > NetId_UId_Size;
        }
    }
}
