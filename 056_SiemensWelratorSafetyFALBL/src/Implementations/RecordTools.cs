using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    /// <summary>
    /// Helps managing data records. Generated data records are big-endian, wich means that the most 
    /// significant (ms)byte is stored at the smallest memory address. The memory address increases per byte
    /// </summary>
    public static class RecordTools
    {
        /// <summary>
        /// Read a value from the data record
        /// </summary>
        /// <typeparam name="T">type of the read value. May be of type short, ushort, int, uint, long or ulong</typeparam>
        /// <param name="dataRecord">A list of bytes containing the data record to be queried</param>
        /// <param name="byteIndex">The index of the byte in the data record, where the value starts or in case of WORD, DWORD or QWORD
        /// where the most significant byte is stored</param>
        /// <returns>The read value of the given type</returns>
        public static T GetNumericValueFromDataRecord<T>(this List<byte> dataRecord, int byteIndex)
          where T : struct
        {
            // Each branch takes the big-endian bytes, reverses them and hands them to
            // BitConverter. This assumes a little-endian host. If fewer bytes remain after
            // byteIndex than the type needs, BitConverter throws, because Take returns a shorter
            // array.
            if (typeof(T) == typeof(short))
            {
                // Example: bytes 0x12 0x34 at byteIndex become { 0x34, 0x12 } after Reverse, and
                // read as 0x1234.
                return (T)Convert.ChangeType(BitConverter.ToInt16((from b in dataRecord.Skip(byteIndex).Take(2)
                                                                   select b).Reverse().ToArray(), 0), typeof(T));
            }
            else if (typeof(T) == typeof(ushort))
            {
                return (T)Convert.ChangeType(BitConverter.ToUInt16((from b in dataRecord.Skip(byteIndex).Take(2)
                                                                    select b).Reverse().ToArray(), 0), typeof(T));
            }
            else if (typeof(T) == typeof(int))
            {
                return (T)Convert.ChangeType(BitConverter.ToInt32((from b in dataRecord.Skip(byteIndex).Take(4)
                                                                   select b).Reverse().ToArray(), 0), typeof(T));
            }
            else if (typeof(T) == typeof(uint))
            {
                return (T)Convert.ChangeType(BitConverter.ToUInt32((from b in dataRecord.Skip(byteIndex).Take(4)
                                                                    select b).Reverse().ToArray(), 0), typeof(T));
            }
            else if (typeof(T) == typeof(long))
            {
                return (T)Convert.ChangeType(BitConverter.ToInt64((from b in dataRecord.Skip(byteIndex).Take(8)
                                                                   select b).Reverse().ToArray(), 0), typeof(T));
            }
            else if (typeof(T) == typeof(ulong))
            {
                return (T)Convert.ChangeType(BitConverter.ToUInt64((from b in dataRecord.Skip(byteIndex).Take(8)
                                                                    select b).Reverse().ToArray(), 0), typeof(T));
            }
            else
            {
                // Types outside the six listed, such as byte, are rejected here rather than being
                // converted.
                throw new FAL_Exception(string.Format("Type {0} is not supported", typeof(T)));
            }
        }

        /// <summary>
        /// Convert a value of a given type or number to data record
        /// </summary>
        /// <typeparam name="T">type of the declared number, so the number will be casted to this number type</typeparam>
        /// <param name="value">The value of type T which will be stored to the data record</param>
        /// <returns>A list of bytes containing the data record</returns>
        public static List<byte> GetDataRecordFromNumericValue<T>(T value)
           where T : struct
        {
            // The mirror of GetNumericValueFromDataRecord: the host bytes are reversed to
            // big-endian, so a ushort 0x1234 becomes the list { 0x12, 0x34 }. The list length
            // always equals the size of the type.
            if (typeof(T) == typeof(short))
            {
                return BitConverter.GetBytes((short)Convert.ChangeType(value, typeof(short))).Reverse().ToList();
            }
            else if (typeof(T) == typeof(ushort))
            {
                return BitConverter.GetBytes((ushort)Convert.ChangeType(value, typeof(ushort))).Reverse().ToList();
            }
            else if (typeof(T) == typeof(int))
            {
                return BitConverter.GetBytes((int)Convert.ChangeType(value, typeof(int))).Reverse().ToList();
            }
            else if (typeof(T) == typeof(uint))
            {
                return BitConverter.GetBytes((uint)Convert.ChangeType(value, typeof(uint))).Reverse().ToList();
            }
            else if (typeof(T) == typeof(long))
            {
                return BitConverter.GetBytes((long)Convert.ChangeType(value, typeof(long))).Reverse().ToList();
            }
            else if (typeof(T) == typeof(ulong))
            {
                return BitConverter.GetBytes((ulong)Convert.ChangeType(value, typeof(ulong))).Reverse().ToList();
            }
            else
            {
                throw new FAL_Exception(string.Format("Type {0} is not supported", typeof(T)));
            }
        }

        /// <summary>
        /// Retrieves a string from a data record. ASCII-printable characters only
        /// </summary>
        /// <param name="dataRecord">A list of bytes containing the data record to be queried</param>
        /// <param name="byteIndex">The index of the string start in the data record</param>
        /// <param name="byteCount">Length of the string within the data record</param>
        public static string GetStringFromDataRecord(List<byte> dataRecord, int byteIndex, int byteCount)
        {
            // All bytes are validated before decoding, so one byte outside 0x20 to 0x7E rejects
            // the whole string. Encoding.ASCII would otherwise silently map it to '?'. An empty
            // range returns an empty string.
            foreach (byte b in dataRecord.Skip(byteIndex).Take(byteCount))
            {
                if (b < 0x20 || b > 0x7E)
                {
                    throw new FAL_Exception(string.Format("{0:X} is not a readable ASCII character", b));
                }
            }
            return Encoding.ASCII.GetString((dataRecord.Skip(byteIndex).Take(byteCount)).ToArray());
        }

        /// <summary>
        /// Converts a string into a data record. ASCII-printable characters only
        /// </summary>
        /// <param name="s">The string to be converted into a data record</param>
        public static List<byte> GetDataRecordFromString(string s)
        {
            // The check is done per char so that non-ASCII characters throw instead of being
            // encoded as '?'. A null string throws when it is enumerated.
            foreach (char c in s)
            {
                if (c < 0x20 || c > 0x7E)
                {
                    throw new FAL_Exception(string.Format("{0:X} is not a readable ASCII character", (int)c));
                }
            }
            return Encoding.ASCII.GetBytes(s).ToList();
        }
    }
}
