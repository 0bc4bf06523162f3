/*
 * Builds an array of debug values for the AWL registers, indexed by AwlRequestIndex. There are two
 * ways to fill it: ask a break-data object for each register, or decode raw status words and data
 * block numbers into byte arrays that a debug device turns into values. A static table of handlers
 * drives both paths. Each handler knows its target slot, its register mask and a position in the
 * raw arrays, and its subclass picks the decoding: one status bit, a 32-bit value from two words,
 * or one 16-bit number. Every byte array built here is laid out least significant byte first,
 * whatever the platform byte order.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    using System;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    internal class BreakpointServiceRegisterSet
    {
        /// <summary>
        /// Recomputed by reflection on every access; slots that no handler fills stay null. For
        /// example, if the largest member had the value 14, the array would have 15 slots.
        /// </summary>
        private static int RegisterArraySize
        {
            get
            {
                // return the maximum AwlRequestIndex member + 1 because the int value of AwlRequestIndex
                // members is equal to the array index they should be written to
                return (int)typeof(AwlRequestIndex).GetEnumValues().Cast<AwlRequestIndex>().Max() + 1;
            }
        }

        /// <summary>
        /// Asks the break data for each handler's register by its mask and stores the result in the
        /// handler's slot. A null input yields null rather than an empty array.
        /// </summary>
        public static IDebugValue[] GetRegisters(IDebugBreakData debugBreakData)
        {
            if (debugBreakData == null)
            {
                return null;
            }

            IDebugValue[] debugValues = new IDebugValue[RegisterArraySize];

            foreach (RegisterHandler handler in RegisterHandlers)
            {
                debugValues[(int)handler.Index] = handler.GetValue(debugBreakData);
            }

            return debugValues;
        }

        /// <summary>
        /// Decodes the raw words handler by handler and wraps each byte array through the device. A
        /// handler whose source array is null returns null and leaves its slot null, so either
        /// array may be null. An array too short for a handler's position throws when indexed.
        /// </summary>
        public static IDebugValue[] GetRegisters(IDebugDevice debugDevice, ushort[] generalValues, ushort[] dataBlockNumbers)
        {
            if (debugDevice == null)
            {
                return null;
            }

            IDebugValue[] debugValues = new IDebugValue[RegisterArraySize];

            foreach (RegisterHandler handler in RegisterHandlers)
            {
                byte[] registerValue = handler.GetValue(generalValues, dataBlockNumbers);
                if (registerValue != null)
                {
                    debugValues[(int)handler.Index] = debugDevice.CreateDebugValue(registerValue);
                }
            }

            return debugValues;
        }

        /// <summary>
        /// Packs two 16-bit words into four bytes, low word first and each word least significant
        /// byte first: high 0x1234 and low 0x5678 give 78 56 34 12. The big-endian branch swaps
        /// each word's bytes so the layout is the same on both byte orders.
        /// </summary>
        private static byte[] GetDebugValue(ushort high, ushort low)
        {
            byte[] lowWord = BitConverter.GetBytes(low);
            byte[] highWord = BitConverter.GetBytes(high);
            byte[] value = new byte[4];

            if (BitConverter.IsLittleEndian)
            {
                value[0] = lowWord[0];
                value[1] = lowWord[1];
                value[2] = highWord[0];
                value[3] = highWord[1];
            }
            else
            {
                value[0] = lowWord[1];
                value[1] = lowWord[0];
                value[2] = highWord[1];
                value[3] = highWord[0];
            }

            return value;
        }

        /// <summary>
        /// Extracts one flag from the status word by dividing the mask by NER, dividing the word by
        /// that ratio and keeping the lowest bit. For a mask four times NER and a word of 12, 12 /
        /// 4 = 3 and the kept bit is 1. Masks outside NER..FC give 0. The bit is returned as four
        /// bytes through the two-word packer with a zero high word.
        /// </summary>
        private static byte[] GetDebugValue(ushort statusWord, RegisterMask registerMask)
        {
            ushort statusBit = 0;
            if ((registerMask >= RegisterMask.NER) && (registerMask <= RegisterMask.FC))
            {
                // Results can only be 0 and 1
                statusBit = (ushort)((statusWord / ((uint)((int)registerMask / (int)RegisterMask.NER)) & 0x01));
            }

            return GetDebugValue(0, statusBit);
        }

        /// <summary>
        /// Returns the number as two bytes, least significant first, on either platform. For
        /// example, 0x0102 gives 02 01; on little-endian hosts GetBytes already yields this order.
        /// </summary>
        private static byte[] GetDebugValue(ushort number)
        {
            byte[] bytes = BitConverter.GetBytes(number);

            // For some reason the data block number in the general values array is not inverted so its bytes need to be inverted here
            if (!BitConverter.IsLittleEndian)
            {
                for (int n = 0; n < (bytes.Length / 2); ++n)
                {
                    byte tmp = bytes[n];
                    bytes[n] = bytes[bytes.Length - n - 1];
                    bytes[bytes.Length - n - 1] = tmp;
                }
            }

            return bytes;
        }

        /// <summary>
        /// The break-data path uses only Mask. The raw path uses the subclass decoding, with
        /// ByteIndex serving as an element index into a ushort array.
        /// </summary>
        private abstract class RegisterHandler
        {
            // The index in the debug values array
            public readonly AwlRequestIndex Index;

            // The register mask
            protected readonly RegisterMask Mask;

            // The index of the byte in the debug block's general values array
            protected readonly int ByteIndex;

            protected RegisterHandler(AwlRequestIndex index, RegisterMask mask, int byteIndex)
            {
                this.Index = index;
                this.Mask = mask;
                this.ByteIndex = byteIndex;
            }

            public IDebugValue GetValue(IDebugBreakData debugBreakData)
            {
                return debugBreakData.GetRegister(this.Mask);
            }

            public abstract byte[] GetValue(ushort[] generalValues, ushort[] dataBlockNumbers);
        }

        private class Bit : RegisterHandler
        {
            public Bit(AwlRequestIndex index, RegisterMask mask, int byteIndex)
                : base(index, mask, byteIndex)
            {
            }

            public override byte[] GetValue(ushort[] generalValues, ushort[] dataBlockNumbers)
            {
                // Reads the status word at ByteIndex and isolates this handler's flag; every Bit
                // entry in the table reads element 13.
                return generalValues == null ? null : BreakpointServiceRegisterSet.GetDebugValue(generalValues[this.ByteIndex], this.Mask);
            }
        }

        private class TwoWords : RegisterHandler
        {
            public TwoWords(AwlRequestIndex index, RegisterMask mask, int byteIndex)
                : base(index, mask, byteIndex)
            {
            }

            public override byte[] GetValue(ushort[] generalValues, ushort[] dataBlockNumbers)
            {
                // The element at ByteIndex is taken as the high word and the next element as the
                // low word, so ByteIndex + 1 must lie inside the array.
                return generalValues == null ? null : BreakpointServiceRegisterSet.GetDebugValue(generalValues[this.ByteIndex], generalValues[this.ByteIndex + 1]);
            }
        }

        private class Word : RegisterHandler
        {
            public Word(AwlRequestIndex index, RegisterMask mask, int byteIndex)
                : base(index, mask, byteIndex)
            {
            }

            public override byte[] GetValue(ushort[] generalValues, ushort[] dataBlockNumbers)
            {
                // Reads from the data block numbers array, not from the general values.
                return dataBlockNumbers == null ? null : BreakpointServiceRegisterSet.GetDebugValue(dataBlockNumbers[this.ByteIndex]);
            }
        }

        /// <summary>
        /// Each entry writes a distinct slot, so their order does not change the result. The
        /// two-word entries read the general-value pairs 0-1, 2-3, 8-9 and 10-11, while DB and DI
        /// read elements 0 and 1 of the data block numbers.
        /// </summary>
        private static RegisterHandler[] RegisterHandlers = new RegisterHandler[]
        {
            new Bit(AwlRequestIndex.RegISTA, RegisterMask.STA, 13),
            new Bit(AwlRequestIndex.RegOR, RegisterMask.OR, 13),

            new TwoWords(AwlRequestIndex.RegA0, RegisterMask.A0, 0),
            new TwoWords(AwlRequestIndex.RegA1, RegisterMask.A1, 2),
            new TwoWords(AwlRequestIndex.RegAR1, RegisterMask.AR1, 8),
            new TwoWords(AwlRequestIndex.RegAR2, RegisterMask.AR2, 10),

            new Bit(AwlRequestIndex.RegFC, RegisterMask.FC, 13),

            new Word(AwlRequestIndex.RegDB, RegisterMask.DB, 0),
            new Word(AwlRequestIndex.RegDI, RegisterMask.DI, 1),

            new Bit(AwlRequestIndex.RegNER, RegisterMask.NER, 13),
            new Bit(AwlRequestIndex.RegBR, RegisterMask.BR, 13),
            new Bit(AwlRequestIndex.RegCC0, RegisterMask.CC0, 13),
            new Bit(AwlRequestIndex.RegCC1, RegisterMask.CC1, 13),
            new Bit(AwlRequestIndex.RegOV, RegisterMask.OV, 13),
            new Bit(AwlRequestIndex.RegOS, RegisterMask.OS, 13)
        };
    }
}
