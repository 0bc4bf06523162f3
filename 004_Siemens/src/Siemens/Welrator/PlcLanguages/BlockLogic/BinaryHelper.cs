namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;

    /// <summary>
    /// Provides services for writing bytes in the correct endianess (little/big endian).
    /// This class is the only class, which is allowed to interpret bytes, while writing
    /// to a stream.
    /// </summary>
    public static class BinaryHelper
    {
        #region Methods

        /// <summary>
        /// Writes the specified byte to the stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="srcValue">The source value.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <returns>Offset positioned behind the last written value.</returns>
        internal static int WriteByte(ref byte[] destStream, byte srcValue, int writeIndex)
        {
            if (destStream == null)
            {
                throw new ArgumentNullException("destStream");
            }

            // The array grows to exactly writeIndex + 1, so writing past the end leaves any gap
            // bytes at zero.
            if (writeIndex >= destStream.Length)
            {
                Array.Resize<byte>(ref destStream, writeIndex + 1);
            }
             
            destStream[writeIndex] = srcValue;
            writeIndex++;
            return writeIndex;
        }

        /// <summary>
        /// Writes the specified value to the stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="srcValue">The value to write.</param>
        /// <param name="writeIndex">Index within the stream where the value should be written to.</param>
        /// <param name="reverseBytes">If true, the bytes of the desired word are reversed before writing them to the destination stream.</param>
        /// <returns>Offset positioned behind the last written value.</returns>
        internal static int WriteWord(ref byte[] destStream, ushort srcValue, int writeIndex, bool reverseBytes)
        {
            if (destStream == null)
            {
                throw new ArgumentNullException("destStream");
            }

            // Grows the array to exactly fit the two bytes when they would run past its end.
            if (writeIndex + 2 > destStream.Length)
            {
                Array.Resize<byte>(ref destStream, writeIndex + 2);
            }

            // Reversed order writes the high byte first, so 0x1234 becomes 12 34; otherwise it
            // becomes 34 12.
            if (reverseBytes)
            {
                destStream[writeIndex] = (byte)((srcValue & 0xFF00) >> 8);
                destStream[writeIndex + 1] = (byte)srcValue;
            }
            else
            {
                destStream[writeIndex] = (byte)srcValue;
                destStream[writeIndex + 1] = (byte)((srcValue & 0xFF00) >> 8);
            }

            writeIndex += 2;

            return writeIndex;
        }

        /// <summary>
        /// Writes the specified value to the stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="srcValue">The value to write.</param>
        /// <param name="writeIndex">Index within the stream where the value should be written to.</param>
        /// <param name="reverseBytes">If true, the bytes of the desired word are reversed before writing them to the destination stream.</param>
        /// <returns>Offset positioned behind the last written value.</returns>
        internal static int WriteDWord(ref byte[] destStream, uint srcValue, int writeIndex, bool reverseBytes)
        {
            if (destStream == null)
            {
                throw new ArgumentNullException("destStream");
            }

            // Grows the array to exactly fit the four bytes when they would run past its end.
            if (writeIndex + 4 > destStream.Length)
            {
                Array.Resize<byte>(ref destStream, writeIndex + 4);
            }

            // Reversed order writes the most significant byte first, so 0x11223344 becomes 11 22
            // 33 44; otherwise it becomes 44 33 22 11.
            if (reverseBytes)
            {
                destStream[writeIndex] = (byte)((srcValue & 0xFF000000) >> 24);
                destStream[writeIndex + 1] = (byte)((srcValue & 0x00FF0000) >> 16);
                destStream[writeIndex + 2] = (byte)((srcValue & 0x00FF00) >> 8);
                destStream[writeIndex + 3] = (byte)(srcValue & 0x00FF);
            }
            else
            {
                destStream[writeIndex] = (byte)(srcValue & 0x00FF);
                destStream[writeIndex + 1] = (byte)((srcValue & 0x00FF00) >> 8);
                destStream[writeIndex + 2] = (byte)((srcValue & 0x00FF0000) >> 16);
                destStream[writeIndex + 3] = (byte)((srcValue & 0xFF000000) >> 24);
            }

            writeIndex += 4;

            return writeIndex;
        }

        /// <summary>
        /// Writes the specified stream to the destination stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <param name="srcStream">The src stream.</param>
        /// <param name="srcIndex">The src index.</param>
        /// <param name="reverseBytes">if set to true [reverse bytes].</param>
        /// <returns>Index behind last written value.</returns>
        internal static int WriteStream(ref byte[] destStream, int writeIndex, byte[] srcStream, int srcIndex, bool reverseBytes)
        {
            if (destStream == null)
            {
                throw new ArgumentNullException("destStream");
            }

            if (srcStream == null)
            {
                throw new ArgumentNullException("srcStream");
            }

            // Copies everything from srcIndex to the end of the source; a srcIndex past the end
            // gives a negative length and fails.
            int restLength = srcStream.Length - srcIndex;

            byte[] tempCopy = new byte[restLength];

            Array.Copy(srcStream, srcIndex, tempCopy, 0, restLength);

            // Grows the destination only when the copied bytes would run past its end, to exactly
            // writeIndex + restLength.
            if (tempCopy.Length > destStream.Length - writeIndex)
            {
                Array.Resize<byte>(ref destStream, restLength + writeIndex);
            }

            // Reversal happens on the temporary copy, so the caller's source array stays
            // unchanged.
            if (reverseBytes)
            {
                Array.Reverse(tempCopy);
            }

            Array.Copy(tempCopy, 0, destStream, writeIndex, restLength);

            writeIndex += restLength;

            return writeIndex;
        }

        /// <summary>
        /// Converts to byte array.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="byteCount">The byte count.</param>
        /// <param name="reverseBytes">if set to true [reverse bytes].</param>
        /// <returns>Returns bytes array.</returns>
        internal static byte[] ToByteArray(ulong value, int byteCount, bool reverseBytes)
        {
            // A byteCount of 0 means the smallest width that holds the value, so 0x1234 gets 2
            // bytes and 0 gets 1 byte.
            if (byteCount == 0)
            {
                if (value >= 0 && value <= 0xFF)
                {
                    byteCount = 1;
                }
                else if ((value > 0xFF) && (value <= 0xFFFF))
                {
                    byteCount = 2;
                }
                else if ((value > 0xFFFF) && (value <= 0xFFFFFF))
                {
                    byteCount = 3;
                }
                else if ((value > 0xFFFFFF) && (value <= 0xFFFFFFFF))
                {
                    byteCount = 4;
                }
                else if ((value > 0xFFFFFFFF) && (value <= 0xFFFFFFFFFF))
                {
                    byteCount = 5;
                }
                else if ((value > 0xFFFFFFFFFF) && (value <= 0xFFFFFFFFFFFF))
                {
                    byteCount = 6;
                }
                else if ((value > 0xFFFFFFFFFFFF) && (value <= 0xFFFFFFFFFFFFFF))
                {
                    byteCount = 7;
                }
                else if ((value > 0xFFFFFFFFFFFFFF) && (value <= 0xFFFFFFFFFFFFFFFF))
                {
                    byteCount = 8;
                }
                else
                {
                    // Every ulong falls into one of the ranges above, so this branch is never
                    // reached.
                    throw new BlockLogicException("AsmBase: ToByteArray(...), value not valid !");
                }
            }

            // With an explicit byteCount too small for the value, the higher bytes are dropped
            // without error.
            byte[] byteArray = new byte[byteCount];

            int indexofByteArray = 0;

            int shiftcount = 0;

            // Fills least significant byte first; for 0x123456 with 3 bytes the array is 56 34 12,
            // or 12 34 56 once reversed.
            while (indexofByteArray < byteCount)
            {
                byteArray[indexofByteArray] = (byte)(value >> shiftcount);
                indexofByteArray++;
                shiftcount += 8;
            }

            if (reverseBytes)
            {
                Array.Reverse(byteArray);
            }

            return byteArray;
        }

        /// <summary>
        /// Writes the offset.
        /// </summary>
        /// <param name="binaryStream">The binary stream.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <returns>Returns offset.</returns>
        internal static byte WriteOffset(ref byte[] binaryStream, ulong offset, int writeIndex)
        {
            if (binaryStream == null)
            {
                throw new ArgumentNullException("binaryStream");
            }

            // The returned count is the number of bytes written minus one: 0x1234 gives 1 and
            // writes two bytes.
            byte oerdCount = 0;

            if (offset >= 0 && offset <= 0xFF)
            {
                oerdCount = 0;
            }
            else if (offset > 0xFF && offset <= 0xFFFF)
            {
                oerdCount = 1;
            }
            else if (offset > 0xFFFF && offset <= 0xFFFFFF)
            {
                oerdCount = 2;
            }
            else if (offset > 0xFFFFFF && offset <= 0xFFFFFFFF)
            {
                oerdCount = 3;
            }
            else if (offset > 0xFFFFFFFF && offset <= 0xFFFFFFFFFF)
            {
                oerdCount = 4;
            }
            else if (offset > 0xFFFFFFFFFF && offset <= 0xFFFFFFFFFFFF)
            {
                oerdCount = 5;
            }
            else if (offset > 0xFFFFFFFFFFFF && offset <= 0xFFFFFFFFFFFFFF)
            {
                oerdCount = 6;
            }
            else if (offset > 0xFFFFFFFFFFFFFF && offset <= 0xFFFFFFFFFFFFFFFF)
            {
                oerdCount = 7;
            }
            else
            {
                // Every ulong falls into one of the ranges above, so this branch is never reached.
                throw new BlockLogicException("AsmBase: WriteOffset(...), offset not valid !");
            }

            // A single byte offset is written as it is; wider ones are written most significant
            // byte first.
            if (oerdCount == 0)
            {
                BinaryHelper.WriteByte(ref binaryStream, (byte)offset, writeIndex);
            }
            else
            {
                // The adjusted writeIndex is not returned; callers derive the number of bytes
                // written from the returned count plus one.
                writeIndex = BinaryHelper.WriteStream(ref binaryStream, writeIndex, BinaryHelper.ToByteArray(offset, oerdCount + 1, true), 0, false) - 1;
            }

            return oerdCount;
        }

        #endregion Methods
    }
}
