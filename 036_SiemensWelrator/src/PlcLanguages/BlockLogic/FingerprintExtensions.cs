using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Extensions methods for the <see cref="IFingerprintDataSink"/> interface
    /// </summary>
    public static class FingerprintExtensions
    {
        /// <summary>
        /// Adds a <see cref="byte"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the byte to add</param>
        /// <param name="b">Byte to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddByte(this IFingerprintDataSink dataSink, byte b)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            // Each call passes its own single-byte array, so concurrent calls and sinks that keep
            // the array never see another caller's byte.
            dataSink.AddData(new byte[] { b });
        }

        /// <summary>
        /// Adds a <see cref="Boolean"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the boolean to add</param>
        /// <param name="b">Boolean to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddBool(this IFingerprintDataSink dataSink, bool b)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            // BitConverter writes a bool as one byte, 1 for true and 0 for false.
            dataSink.AddData(BitConverter.GetBytes(b));
        }

        /// <summary>
        /// Adds a <see cref="Char"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the <see cref="Char"/> to add</param>
        /// <param name="c"><see cref="Char"/> to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddChar(this IFingerprintDataSink dataSink, char c)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            // A char becomes two bytes in the machine's byte order, which is little-endian on
            // typical .NET Framework hosts: 'A' gives 0x41, 0x00.
            dataSink.AddData(BitConverter.GetBytes(c));
        }

        /// <summary>
        /// Adds a <see cref="Int32"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the integer to add</param>
        /// <param name="i">Integer to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddInt(this IFingerprintDataSink dataSink, int i)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            // Four bytes in machine byte order; for example 1 gives 01 00 00 00 on a little-endian
            // host.
            dataSink.AddData(BitConverter.GetBytes(i));
        }

        /// <summary>
        /// Adds a <see cref="UInt32"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the integer to add</param>
        /// <param name="u">Unsigned integer to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddUInt(this IFingerprintDataSink dataSink, uint u)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            dataSink.AddData(BitConverter.GetBytes(u));
        }

        /// <summary>
        /// Adds a <see cref="Int64"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">Data sink that handles the long to add</param>
        /// <param name="l">Long to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddLong(this IFingerprintDataSink dataSink, long l)
        {
            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            // Eight bytes in machine byte order, so fingerprints are only comparable between hosts
            // of the same endianness.
            dataSink.AddData(BitConverter.GetBytes(l));
        }

        /// <summary>
        /// Adds a <see cref="String"/> to the <paramref name="dataSink"/>
        /// </summary>
        /// <param name="dataSink">DataSink that handles the string to add</param>
        /// <param name="input">String to add</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataSink"/> is null</exception>
        public static void AddString(this IFingerprintDataSink dataSink, string input)
        {
            // An empty or null string contributes nothing at all, so null, empty and an absent
            // call all produce the same fingerprint; the null check on the sink is skipped in that
            // case.
            if (input.IsNullOrEmpty())
                return;

            if (dataSink == null)
                throw new ArgumentNullException(nameof(dataSink));

            dataSink.AddData(Encoding.UTF8.GetBytes(input));
            // The trailing zero byte separates consecutive strings, so "ab" followed by "c" gives
            // different bytes from "a" followed by "bc".
            AddByte(dataSink, 0);
        }

        /// <summary>
        /// Adds a string to the fingerprint data.
        /// </summary>
        /// <param name="dataToBeAdded">Fingerprint data.</param>
        /// <param name="input">String to add.</param>
        public static void AddAsBytes(this IList<byte> dataToBeAdded, string input)
        {
            if (string.IsNullOrEmpty(input))
                return;

            dataToBeAdded.AddRange(Encoding.UTF8.GetBytes(input));
            // Same zero terminator as AddString, so both helpers encode text identically.
            dataToBeAdded.Add(0);
        }

        /// <summary>
        /// Adds an integer to the data fingerprint.
        /// </summary>
        /// <param name="dataToBeAdded">Fingerprint data.</param>
        /// <param name="input">integer to add.</param>
        public static void AddAsBytes(this IList<byte> dataToBeAdded, int input)
        {
            dataToBeAdded.AddRange(BitConverter.GetBytes(input));
        }
    }
}
